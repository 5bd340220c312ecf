using System;
using Boo.Lang;

/// <summary>
/// The ICallable adapters the script compiler made for methods handed over as callables: ad for a
/// method with no argument (any arguments given are ignored), ah for one taking a bool.
/// </summary>
public static class CompilerGenerated
{
	public class ad : ICallable
	{
		private Action method;

		public ad(Action method) { this.method = method; }

		public object Call(object[] args)
		{
			method();
			return null;
		}
	}

	public class ah : ICallable
	{
		private Action<bool> method;

		public ah(Action<bool> method) { this.method = method; }

		public object Call(object[] args)
		{
			method((bool)args[0]);
			return null;
		}
	}
}
