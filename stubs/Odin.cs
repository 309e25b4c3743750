// Stand-in for Sirenix Odin Inspector: its attributes only tag members for Unity's editor, and its serialized base classes
// add nothing at run time.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// ButtonSizes has only Small here, while Odin's enum also offers Medium, Large and Gigantic.
    /// </summary>
    public enum ButtonSizes { Small }

    public enum InlineEditorModes { GUIOnly }

    public class SerializedMonoBehaviour : MonoBehaviour { }

    public class SerializedScriptableObject : ScriptableObject { }

    public class RequiredAttribute : Attribute { }

    public class ShowInInspectorAttribute : Attribute { }

    public class ReadOnlyAttribute : Attribute { }

    public class DisableInPlayModeAttribute : Attribute { }

    public class HideInPlayModeAttribute : Attribute { }

    public class HideInEditorModeAttribute : Attribute { }

    public class AssetListAttribute : Attribute { }

    /// <summary>
    /// The title is discarded here, whereas Odin's TitleAttribute keeps it for the inspector to
    /// draw.
    /// </summary>
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title) { }
    }

    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string groupName) { }
    }

    public class TabGroupAttribute : Attribute
    {
        public TabGroupAttribute(string tab) { }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true) { }
    }

    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition, bool animate = true) { }
    }

    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute() { }
        public ButtonAttribute(ButtonSizes size) { }
    }

    public class InlineEditorAttribute : Attribute
    {
        public InlineEditorAttribute() { }
        public InlineEditorAttribute(InlineEditorModes mode) { }
    }
}
