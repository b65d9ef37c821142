// Stand-in for the Unity engine (UnityEngine.ISerializationCallbackReceiver): an asset told when its
// serialized fields have been read (Resources calls OnAfterDeserialize after loading it).
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();

		void OnAfterDeserialize();
	}
}
