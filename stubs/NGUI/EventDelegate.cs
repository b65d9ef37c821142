// Stand-in for the NGUI toolkit (EventDelegate): only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Holds a callback either as a direct delegate or as a serialized target object with a method
/// name, found by reflection on first use; the stored parameters are read from an object's field or
/// property, or from a set value, and converted into arguments. The static helpers run a list,
/// check it, replace it, or add to it without duplicates. Running a list logs exceptions, removes
/// one-shot entries after they run, and copes with the list changing during a call.
/// </summary>
[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[SerializeField] object mValue;

		// The object's field when an object is set, else the value the inspector gave.
		public object value
		{
			set
			{
				mValue = value;
			}
			get
			{
				if (obj == null)
				{
					return mValue;
				}
				if (string.IsNullOrEmpty(this.field))
				{
					return obj;
				}
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				for (Type t = obj.GetType(); t != null; t = t.BaseType)
				{
					FieldInfo f = t.GetField(this.field, flags | BindingFlags.DeclaredOnly);
					if (f != null)
					{
						return f.GetValue(obj);
					}
					PropertyInfo p = t.GetProperty(this.field, flags | BindingFlags.DeclaredOnly);
					if (p != null)
					{
						return p.GetValue(obj, null);
					}
				}
				return null;
			}
		}
	}

	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot = false;
	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] MethodInfo mMethod;
	[NonSerialized] bool mCached;

	public EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = mTarget != null ? call.Method.Name : null;
		}
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set { mTarget = value; Reset(); }
	}

	public string methodName
	{
		get { return mMethodName; }
		set { mMethodName = value; Reset(); }
	}

	public Parameter[] parameters
	{
		get
		{
			if (!mCached)
			{
				Cache();
			}
			return mParameters;
		}
	}

	bool isValid
	{
		get { return mCachedCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
	}

	void Reset()
	{
		mCachedCallback = null;
		mMethod = null;
		mParameters = null;
		mCached = false;
	}

	void Cache()
	{
		mCached = true;
		mMethod = null;
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return;
		}
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name == mMethodName && !m.IsGenericMethodDefinition)
				{
					mMethod = m;
					break;
				}
			}
		}
		if (mMethod == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return;
		}
		int count = mMethod.GetParameters().Length;
		if (mParameters == null || mParameters.Length != count)
		{
			Parameter[] list = new Parameter[count];
			for (int i = 0; i < count; i++)
			{
				list[i] = (mParameters != null && i < mParameters.Length) ? mParameters[i] : new Parameter();
			}
			mParameters = list;
		}
	}

	bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (!mCached)
		{
			Cache();
		}
		if (mMethod == null || mTarget == null)
		{
			return false;
		}
		ParameterInfo[] infos = mMethod.GetParameters();
		object[] args = null;
		if (infos.Length > 0)
		{
			args = new object[infos.Length];
			for (int i = 0; i < infos.Length; i++)
			{
				object v = mParameters[i] != null ? mParameters[i].value : null;
				Type pt = infos[i].ParameterType;
				if (v == null && pt.IsValueType)
				{
					v = Activator.CreateInstance(pt);
				}
				else if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible)
				{
					v = Convert.ChangeType(v, pt);
				}
				args[i] = v;
			}
		}
		mMethod.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, args, null);
		return true;
	}

	bool Same(EventDelegate other)
	{
		if (mCachedCallback != null || other.mCachedCallback != null)
		{
			return mCachedCallback == other.mCachedCallback;
		}
		return mTarget == other.mTarget && mMethodName == other.mMethodName;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try
				{
					del.Execute();
				}
				catch (Exception ex)
				{
					Debug.LogException(ex);
				}
				if (i >= list.Count)
				{
					break;
				}
				if (list[i] != del)
				{
					continue;
				}
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			foreach (EventDelegate del in list)
			{
				if (del != null && del.isValid)
				{
					return true;
				}
			}
		}
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null)
		{
			return;
		}
		foreach (EventDelegate del in list)
		{
			if (del != null && del.Same(ev))
			{
				return;
			}
		}
		list.Add(ev);
	}
}
