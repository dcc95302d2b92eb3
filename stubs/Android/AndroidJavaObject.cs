// Stand-in for UnityEngine.AndroidJavaObject: hands calls on to stand-ins of the Java classes the game reaches.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly JavaStandIn target;

		public AndroidJavaObject(string className, params object[] args)
		{
			// Only three Java class names are handled here; any other name throws
			// NotSupportedException, whereas Unity would create that Java object.
			if (className == VHttpPlugin.Name)
				target = new VHttpPlugin();
			else if (className == JavaIoFile.Name)
				target = new JavaIoFile(args != null && args.Length > 0 ? (string)args[0] : null);
			else if (className == PurchasePlugin.Name)
				target = new PurchasePlugin();
			else
				throw new NotSupportedException("AndroidJavaObject: no stand-in for the Java class " + className);
		}

		public void Call(string method, params object[] args) { target.Call(method, args ?? new object[0]); }

		public T Call<T>(string method, params object[] args)
		{
			object result = target.Call(method, args ?? new object[0]);
			return result is T ? (T)result : (T)Convert.ChangeType(result, typeof(T), CultureInfo.InvariantCulture);
		}

		public void Dispose() { target.Dispose(); }
	}

	internal abstract class JavaStandIn : IDisposable
	{
		internal abstract object Call(string method, object[] args);
		public virtual void Dispose() { }

		protected static NotSupportedException Unknown(string className, string method)
		{
			return new NotSupportedException("AndroidJavaObject: no stand-in for the Java method " + className + "." + method);
		}
	}
}
