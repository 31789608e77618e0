using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class MainMenu : Menu<MainMenu>
{
    public static event Action OnContinue;
    public static event Action OnNewGame;
    public static void Hide() { throw new System.NotImplementedException(); }
    public static void Show() { throw new System.NotImplementedException(); }
}
