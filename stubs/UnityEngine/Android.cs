// Stand-in for the Unity engine's Android bridge (AndroidJavaClass, AndroidJavaObject): calls the C# class of the same full name in stubs/Android by reflection.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected object mObject;
		protected Type mType;

		internal AndroidJavaObject(object target, Type type)
		{
			mObject = target;
			mType = type;
		}

		protected object Invoke(object target, string method, object[] args)
		{
			return mType.GetMethod(method).Invoke(target, args);
		}

		public void Call(string method, params object[] args)
		{
			Invoke(mObject, method, args);
		}

		public T Call<T>(string method, params object[] args)
		{
			return (T)Invoke(mObject, method, args);
		}

		/// <summary>
		/// releases nothing, while Unity's Dispose frees the Java object reference.
		/// </summary>
		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(null, Type.GetType(className, true))
		{
		}

		public void CallStatic(string method, params object[] args)
		{
			Invoke(null, method, args);
		}

		public T CallStatic<T>(string method, params object[] args)
		{
			return (T)Invoke(null, method, args);
		}

		public T GetStatic<T>(string field)
		{
			object value = mType.GetField(field).GetValue(null);
			return (T)(typeof(T) == typeof(AndroidJavaObject) ? new AndroidJavaObject(value, value.GetType()) : value);
		}
	}
}
