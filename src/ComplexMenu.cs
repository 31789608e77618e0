/*
 * A menu whose Show and Hide open and close it, ignoring their data and result arguments.
 */
using UnityEngine;

public class ComplexMenu : Menu<ComplexMenu>
{
    public static void Show(string data)
    {
        Open();
    }

    public static void Hide(int result)
    {
        Close();
    }
}
