// Stand-in for VoxelBusters Native Plugins' sharing (NPBinding.Sharing): no share sheet; the shared message and URL
// are logged (Debug.Log) and the share completes as closed.
namespace VoxelBusters.NativePlugins
{
	public enum eShareOptions { }
	public enum eShareResult { CLOSED }

	public class Sharing
	{
		public delegate void SharingCompletion(eShareResult result);

		public void ShareURL(string message, string URLString, eShareOptions[] excludedOptions, SharingCompletion onCompletion)
		{
			UnityEngine.Debug.Log("Share: " + message + " " + URLString);
			if (onCompletion != null) onCompletion(eShareResult.CLOSED);
		}
	}

	public class NPBinding
	{
		static readonly Sharing sharing = new Sharing();
		public static Sharing Sharing { get { return sharing; } }
	}
}
