using System.Collections.Generic;

namespace EvdaFen.WebService
{
    /// <summary>
    /// One bundle file of the packing list, with the tags it is downloaded under.
    /// </summary>
    public class BundleFileInfo
    {
        public List<string> Tags = new List<string>();
    }
}
