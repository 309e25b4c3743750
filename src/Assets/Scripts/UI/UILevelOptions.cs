/*
 * Button that cycles one entity category's quantity in the shared level generation options and
 * shows it as text, also refreshing a paired UILevelOptions.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

[RequireComponent(typeof(Button))]
public class UILevelOptions : MonoBehaviour
{
    [SerializeField, Required] private Text textUI;
    [SerializeField, Required] private UILevelOptions other;

    [SerializeField, HideInPlayMode]
    private LevelGenerationEditor.EntityCategory entityCategory;

    [SerializeField, HideInPlayMode]
    private Quantity quantity = Quantity.SOME;

    private void Start()
    {
        SetLevelOptionsData();
    }

    public void ToggleSelection()
    {
        int selectionInt = ((int)quantity) + 1;
        // Steps through the integer values 0 to 3 and wraps, so 3 becomes 0.
        quantity = (Quantity)(selectionInt < 4 ? selectionInt : 0);
        StaticData.levelGenerationEditor.entityQuantities[entityCategory] = quantity;
        
        SetLevelOptionsData();
        other.SetLevelOptionsData();
    }

    public void SetLevelOptionsData()
    {
        // The shared dictionary is the source of truth, and the local field is overwritten from
        // it.
        quantity = StaticData.levelGenerationEditor.entityQuantities[entityCategory];
        
        textUI.text = quantity.ToString();
    }
}
