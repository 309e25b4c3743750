/*
 * Applies the inspector frame-rate cap to the whole application once, in Awake.
 */
using UnityEngine;
using Sirenix.OdinInspector;
public class SetTargetFramerate : MonoBehaviour
{
   [SerializeField] private int targetFPS = 60;
   private void Awake()
   {
       Application.targetFrameRate = targetFPS;
   }
}
