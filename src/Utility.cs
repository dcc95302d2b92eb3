/*
 * Static debugging and helper routines for a Unity game. The assertion helpers run only in debug
 * builds, and on a false condition they assemble a text of stack-frame file names and line
 * numbers. VERIFY and VERIFY_MESS return their condition and pass failures on to ASSERT and
 * ASSERT_MESS. The JSON key readers also call ASSERT_MESS when a key is missing. The JSON fillers
 * copy LitJson values into public fields by converting each value's string form with
 * Convert.ChangeType, so every target field type must accept that conversion.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Debug = UnityEngine.Debug;
using UnityEngine;
using System.Reflection;
using LitJson;

public static class Utility
{
	/// <summary>
	/// Does nothing unless this is a debug build running in the Windows editor or player. On a
	/// false condition it assembles text from each stack frame that has source file information.
	/// </summary>
	public static void ASSERT(bool Expr)
	{
		if (!IsDebugMode() || !IsExecWindows()) return;

		if (!Expr)
		{
			string str = "Assertion ------------------------------------------------------\n";
			StackTrace stackTrace = new StackTrace(true);
			var framecount = stackTrace.FrameCount;
			if (framecount > 1)
			{
				// Starts at frame 1 to skip ASSERT's own frame. Frames without a file name are
				// passed over.
				for (int i = 1; i < framecount; i++)
				{
					StackFrame frame = stackTrace.GetFrame(i);
					if (frame != null)
					{
						String Filename = frame.GetFileName();
						if (Filename != null)
						{
							// Trims the path so it begins at "Assets", so
							// "C:/proj/Assets/Scripts/A.cs" becomes "Assets/Scripts/A.cs".
							int nCut = Filename.IndexOf("Assets");
							if (nCut != -1)
							{
								Filename = Filename.Substring(nCut);
							}
							str += "----------------------------------------------------------------\n";
							str += ("FileName: " + Filename + "\n");
							str += ("FileLine: " + frame.GetFileLineNumber() + "\n");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike ASSERT, this has no platform check, so it runs in any debug build. The message is
	/// appended after the frame list only when the trace has more than one frame.
	/// </summary>
	public static void ASSERT_MESS(bool Expr, string Message)
	{
		if (!IsDebugMode()) return;

		if (!Expr)
		{
			string str = "Assertion ------------------------------------------------------\n";
			StackTrace stackTrace = new StackTrace(true);
			int framecount = stackTrace.FrameCount;
			if (framecount > 1)
			{
				for (int i = 1; i < framecount; i++)
				{
					StackFrame frame = stackTrace.GetFrame(i);
					if (frame != null)
					{
						String Filename = frame.GetFileName();
						if (Filename != null)
						{
							int nCut = Filename.IndexOf("Assets");
							if (nCut != -1)
							{
								Filename = Filename.Substring(nCut);
							}
							str += "----------------------------------------------------------------\n";
							str += ("FileName: " + Filename + "\n");
							str += ("FileLine: " + frame.GetFileLineNumber() + "\n");
						}
					}
				}
				str += "----------------------------------------------------------------\n";
				str += ("Message: " + Message + "\n");
				str += "----------------------------------------------------------------\n";
			}

		}
	}

	public static void ASSERT_EXCEPTION(Exception ex)
	{
		ASSERT_MESS(false, ex.ToString());
	}


	/// <summary>
	/// Returns Expr unchanged so it can wrap a condition inline, as in if (!VERIFY(x != null))
	/// return;
	/// </summary>
	public static bool VERIFY(bool Expr)
	{
		if (!Expr)
		{
			ASSERT(Expr);
			return false;
		}
		else
			return true;
	}

	public static bool VERIFY_MESS(bool Expr, string Message)
	{
		if (!Expr)
		{
			ASSERT_MESS(Expr, Message);
			return false;
		}
		else
			return true;
	}

	public static bool IsDebugMode()
	{
		return Debug.isDebugBuild;
	}
	public static bool IsExecWindows()
	{
		switch (UnityEngine.Application.platform)
		{
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsPlayer:
			return true;
		}

		return false;
	}

	public static void Swap<T>(ref T a, ref T b)
	{
		T c = a;
		a = b;
		b = c;
	}


	/// <summary>
	/// Drops the last cutCount characters, clamping the length at zero: "abcdef" with 2 gives
	/// "abcd", and with 10 gives "".
	/// </summary>
	public static string CutTail(this string str, int cutCount)
	{
		return str.Substring(0, Mathf.Max(str.Length - cutCount, 0));
	}
	
	/// <summary>
	/// Searches depth-first, checking this transform before its children. It returns the first
	/// match in hierarchy order, or null if there is none.
	/// </summary>
	public static Transform FindChildRecursive(this Transform transform, string name)
	{
		if(transform.name.Equals(name))
		{
			return transform;
		}
		else
		{
			foreach (Transform child in transform)
			{
				Transform tr = child.FindChildRecursive(name);
				// Uses Unity's implicit bool conversion on Object, which is false for null.
				if(tr)
				{
					return tr;
				}
			}
		}
		
		return null;
	}

	// Json To List
	public static IList<T> JsonToList<T>(IList<T> list, JsonData data)
	{
		// Only public instance fields are filled; properties are ignored. A class type needs a
		// public parameterless constructor.
		Type type = typeof(T);

		// 대상 구조체의 전역변수들 가져오기
		FieldInfo[] infos = type.GetFields();
		
		Func<object> constructor;
		
		// 구조체면
		if (type.IsValueType)
		{
			constructor = () => { return Activator.CreateInstance<T>(); };
		}
		else // 클래스면
		{
			constructor = () =>
			{
				var constructorT = type.GetConstructor(Type.EmptyTypes);
				return constructorT.Invoke(null);				
			};
		}

		foreach (JsonData row in data)
		{
			if (row == null)
				continue;

			// 새로운 T 구조체, 혹은 클래스를 만든다
			var addobj = constructor();
			
			// 대상 구조체의 전역변수들을 돌며
			foreach (FieldInfo info in infos)
			{
				// 해당 json에 전역변수 Tag가 존재하면
				JsonData val;
				// Each value passes through its JSON text and then Convert.ChangeType, so JSON 5
				// sets an int field to 5. A conversion that raises InvalidCastException leaves the
				// field at its default.
				if (row.TryGetValue(info.Name, out val) && val != null)
				{
					try 
					{
						var str = val.ToString();
						var value = Convert.ChangeType(str, info.FieldType);
						info.SetValue(addobj, value);
					} 
					catch (InvalidCastException)
					{

					}
				}
			}

			// A struct stays boxed in addobj while SetValue fills it, and this cast copies out the
			// filled value. The item is appended to the caller's list, which is also returned.
			list.Add((T)addobj);
		}

		return list;
	}

	// Json To T
	public static void JsonToObject(object obj, JsonData data)
	{
		// The runtime type of obj decides which fields are set. Fields with no matching key keep
		// their current values.
		Type type = obj.GetType();

		// 대상 구조체의 전역변수들 가져오기
		FieldInfo[] infos = type.GetFields();
		

		foreach (FieldInfo info in infos)
		{
			JsonData val;
			if (data.TryGetValue(info.Name, out val))
			{
				try 
				{
					var str = val.ToString();
					var value = Convert.ChangeType(str, info.FieldType);
					info.SetValue(obj, value);
				} 
				catch (InvalidCastException)
				{
					
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 when key or data is null or the key is missing, and a missing key also triggers
	/// ASSERT_MESS. Otherwise the value is parsed from its text form.
	/// </summary>
	public static int JsonToInt(string key, JsonData data)
	{
		if (key == null || data == null)
			return 0;

		try
		{
			JsonData val;
			if (data.TryGetValue(key, out val))
			{
				return int.Parse(data[key].ToString());
			}

			ASSERT_MESS(false, "InValid JsonKey: " + key);
		}
		catch (KeyNotFoundException ex)
		{
			ASSERT_MESS(false, ex.ToString());
		}

		return 0;
	}
	/// <summary>
	/// Uses the same lookup as JsonToInt but returns string.Empty instead of 0.
	/// </summary>
	public static string JsonToString(string key, JsonData data)
	{
		if (key == null || data == null)
			return string.Empty;

		try
		{
			JsonData val;
			if (data.TryGetValue(key, out val))
			{
				return data[key].ToString();
			}
			ASSERT_MESS(false, "InValid JsonKey: " + key);
		}
		catch (KeyNotFoundException ex)
		{
			ASSERT_MESS(false, ex.ToString());
		}

		return string.Empty;
	}
}
