using System;
using Boo.Lang;

/// <summary>
/// The ICallable adapters the script compiler made for methods handed over as callables:
/// NoArgCallable for a method with no argument (any arguments given are ignored), BoolArgCallable
/// for one taking a bool.
/// </summary>
public static class CompilerGenerated
{
	public class NoArgCallable : ICallable
	{
		private Action method;

		public NoArgCallable(Action method) { this.method = method; }

		public object Call(object[] args)
		{
			method();
			return null;
		}
	}

	public class BoolArgCallable : ICallable
	{
		private Action<bool> method;

		public BoolArgCallable(Action<bool> method) { this.method = method; }

		public object Call(object[] args)
		{
			method((bool)args[0]);
			return null;
		}
	}
}
