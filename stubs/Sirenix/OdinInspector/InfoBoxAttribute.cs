// Stand-in for Sirenix.OdinInspector.InfoBoxAttribute
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Sirenix.OdinInspector
{
    public sealed class InfoBoxAttribute : System.Attribute
    {
        public string Message;
        public InfoMessageType InfoMessageType;
        public string VisibleIf;

        public InfoBoxAttribute(string message, InfoMessageType infoMessageType = InfoMessageType.Info, string visibleIfMemberName = null)
        {
            Message = message;
            InfoMessageType = infoMessageType;
            VisibleIf = visibleIfMemberName;
        }
    }
}
