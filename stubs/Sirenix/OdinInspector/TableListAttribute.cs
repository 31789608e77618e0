// Stand-in for Sirenix.OdinInspector.TableListAttribute
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public class TableListAttribute : System.Attribute
    {
        public TableListAttribute() { }
    }
}
