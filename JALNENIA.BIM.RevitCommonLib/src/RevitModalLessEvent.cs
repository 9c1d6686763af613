using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.Creation;
using Autodesk.Revit.DB.Visual;

namespace JALNENIA.BIM.RevitCommonLib
{
	/// <summary>
	/// CallCommand stores an id and raises the external event; Revit later calls Execute in API
	/// context, which runs that id's handler.
	/// </summary>
	public class RevitModalLessEvent : IExternalEventHandler, IDisposable
	{
		public delegate void ExecuteOperation(UIApplication uiapp);

		private string m_eventguid;

		private Dictionary<int, ExecuteOperation> m_mapCmdIDToFunction;

		private ExternalEvent m_exEvent;

		private int m_CurCmdID;

		private bool m_bdisposed;

		public RevitModalLessEvent()
		{
			m_eventguid = System.Guid.NewGuid().ToString("N");
			m_mapCmdIDToFunction = new Dictionary<int, ExecuteOperation>();
			m_exEvent = ExternalEvent.Create(this);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Repeated Dispose calls release the external event only once.
			if (m_bdisposed)
			{
				return;
			}
			if (disposing)
			{
				if (m_exEvent != null)
				{
					m_exEvent.Dispose();
					m_exEvent = null;
				}
			}
			m_bdisposed = true;
		}

		//
		//Summary:
		//     Allows a cmdid to get added along with its execute
		//     operation.
		//Parameters:
		//  CmdId:
		//     cmdid to add
		//
		//  executefunc:
		//     the execute operation for the above cmdid
		public void AddCommandHandler(int CmdId, ExecuteOperation executefunc)
		{
			// Registering an id again replaces its handler instead of throwing on the duplicate
			// key.
			if (m_mapCmdIDToFunction.ContainsKey(CmdId))
			{
				m_mapCmdIDToFunction.Remove(CmdId);
			}
			m_mapCmdIDToFunction.Add(CmdId, executefunc);
		}

		//
		//Summary:
		//     Assoicates the CmdId on which to invoke its operation.
		//Parameters:
		//  CmdId:
		//     cmdid to process
		public void CallCommand(int CmdId)
		{
			// Only one pending id is held: a second call before Execute runs overwrites it, and
			// the earlier command does not run.
			m_CurCmdID = CmdId;
			m_exEvent.Raise();
		}

		//
		//Summary:
		//     Event handler for the Revit external event. This is requried by the Revit external
		//     event.
		//Parameters:
		//  uiapp:
		//     the revit application, value is automatically passed in
		public void Execute(UIApplication uiapp)
		{
			try
			{
				// Unknown ids and null handlers do nothing.
				if (m_mapCmdIDToFunction.ContainsKey(m_CurCmdID))
				{
					ExecuteOperation executeOperation = m_mapCmdIDToFunction[m_CurCmdID];
					executeOperation?.Invoke(uiapp);
				}
			}
			finally
			{
			}
		}

		//
		//Summary:
		//     Gets a unique guid name, must be unique for each external
		//     event.
		public string GetName()
		{
			return m_eventguid;
		}
	}
}
