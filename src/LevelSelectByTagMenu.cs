using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class LevelSelectByTagMenu : Menu<LevelSelectByTagMenu>
{
    public static void Show() { throw new System.NotImplementedException(); }
}
