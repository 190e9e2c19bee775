// SEED (temporary): throwaway signatures to be replaced by the real stand-in and then deleted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace VoxelBusters.NativePlugins
{
    public enum eShareOptions { }
    public enum eShareResult { }
    public class Sharing
    {
        public delegate void SharingCompletion(eShareResult result);
        public void ShareURL(string message, string URLString, eShareOptions[] excludedOptions, SharingCompletion onCompletion) { }
    }
    public class NPBinding
    {
        public static Sharing Sharing { get { throw null; } }
    }
}



