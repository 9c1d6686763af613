/*
 * Runs a stored action in Revit's API context. The constructor registers this handler through
 * ExternalEvent.Create, Execute() only raises the event, and Revit later calls
 * Execute(UIApplication), which runs the action.
 */
using System;

using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace JALNENIA.BIM.RevitCommonLib
{
    public class LzExternalCommand : IExternalEventHandler
    {
        private Action<UIApplication> _action;
        private ExternalEvent _event;

        public LzExternalCommand(Action<UIApplication> action)
            : base()
        {
            this._action = action;
            this._event = ExternalEvent.Create(this);
        }

        /// <summary>
        /// IExternalEventHandler.Execute()的实现
        /// </summary>
        /// <param name="app"></param>
        public void Execute(UIApplication app)
        {
            _action(app);
        }

        public void Execute()
        {
            // Returns at once; the action runs when Revit handles the request.
            _event.Raise();
        }

        public String GetName()
        {
            return "JALNENIA.External.Event";
        }
    }
}
