// Stand-in for Ixtelin.ServiceClientBase.ProductDetails (vendor client library, not in the repo):
// what a program tells the update client about itself when it registers for updates.
using System;

namespace Ixtelin.ServiceClientBase
{
    public class ProductDetails
    {
        public ProductDetails(string name)
        {
            Name = name;
            CurrentVersion = new Version(0, 0, 0, 0);
        }

        public string Name { get; }

        public Version CurrentVersion { get; set; }

        /// <summary>
        /// Where downloaded modules are kept.
        /// </summary>
        public string StorageLocation { get; set; }

        public string IconPath { get; set; }
    }
}
