// Stand-in for NGUI EventDelegate parameters: a method named on a target, called with set argument values.
using System.Linq;
using System.Reflection;

public partial class EventDelegate
{
	/// <summary>One argument of the target method.</summary>
	public partial class Parameter
	{
		public object value;
	}

	Parameter[] mParameters;

	/// <summary>
	/// One parameter per argument of the target method. Once they are asked for, Execute calls
	/// the method with their values (and nothing when the target is destroyed).
	/// </summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo method = null;
				for (System.Type type = target.GetType(); method == null && type != null; type = type.BaseType)
				{
					method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				}
				mParameters = method.GetParameters().Select(p => new Parameter()).ToArray();
				callback = () =>
				{
					if (target) method.Invoke(target, mParameters.Select(p => p.value).ToArray());
				};
			}
			return mParameters;
		}
	}
}
