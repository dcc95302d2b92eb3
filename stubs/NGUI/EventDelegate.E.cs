// Stand-in for NGUI's EventDelegate parameters: a delegate built from a target and a method name gets one Parameter per argument of that method, and runs it with their values.
using System.Linq;
using System.Reflection;

public partial class EventDelegate
{
	/// <summary>One argument of the named method; the value set here is passed on Execute.</summary>
	public partial class Parameter
	{
		object mValue;

		public System.Type expectedType;

		public object value
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}

	Parameter[] mParameters;

	/// <summary>
	/// Built on first use from the target's method. Once built, Execute calls that method with the
	/// parameters' current values.
	/// </summary>
	public Parameter[] parameters
	{
		get
		{
			if (mParameters == null)
			{
				MethodInfo method = target == null ? null : target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				ParameterInfo[] infos = method == null ? new ParameterInfo[0] : method.GetParameters();
				mParameters = infos.Select(p => new Parameter { expectedType = p.ParameterType }).ToArray();
				if (method != null)
				{
					callback = () => method.Invoke(target, mParameters.Select(p => p.value).ToArray());
				}
			}
			return mParameters;
		}
	}
}
