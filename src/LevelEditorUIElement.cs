/*
 * Base for editor UI widgets: holds the editor reference, and subclasses override
 * SetLevelEditorRef to subscribe to it after calling this base.
 */
using UnityEngine;

public class LevelEditorUIElement : MonoBehaviour
{
    protected RuntimeLevelEditor levelEditorRef = null;

    public RuntimeLevelEditor LevelEditorRef
    {
        get
        {
            return levelEditorRef;
        }
    }

    public virtual void SetLevelEditorRef(RuntimeLevelEditor levelEditorRef)
    {
        this.levelEditorRef = levelEditorRef;
    }
}
