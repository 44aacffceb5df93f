namespace Valrinor.Internal {
	internal partial class Logger {
		private object Impl;

		public void Verbose (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Verbose (str);
		}

		public void Log (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Log (str);
		}

		public void Warning (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Warning (str);
		}

		public void Error (string str)
		{
			#if !DEVELOPMENT_BUILD
			if (this.Impl == null)
				return;
			#endif
			Base.NZDebug.Error (str);
		}
	}
}
