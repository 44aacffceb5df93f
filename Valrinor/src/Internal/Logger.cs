/*
 * Brackets a scope with entry and exit logging. The two-name constructor stores the class and
 * method names and calls LogEnter, and Dispose calls LogLeave, so a using block wraps the call;
 * both hooks have empty bodies here.
 */
using System;
using Valrinor.Base;

namespace Valrinor.Internal
{
	internal partial class Logger : IDisposable
	{
		private string klassName;
		private string methodName;

		public Logger ()
		{
			this.methodName = "";
			this.klassName = "";
		}
			
		public Logger (string _klassName, string _methodName)
		{
			this.SetDebugData (_klassName, _methodName);
			this.LogEnter ();	
		}

		public void Dispose ()
		{
			this.LogLeave ();	
		}
		
		private void SetDebugData (string _klassName, string _methodName)
		{
			this.klassName = _klassName;
			this.methodName = _methodName;
		}
        void LogEnter()
        {
        }

        void LogLeave()
        {
        }	
	}
}
