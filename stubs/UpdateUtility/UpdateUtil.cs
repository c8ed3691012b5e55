// Stand-in for UpdateUtility.IUpdateUtil / UpdateUtil (vendor library, not in the repo): registers
// an installed product, its launch details and its modules with the update service. The service is
// not rebuilt; each product's registration is the file Products\<product>.xml in the updater's
// folder (Ixtelin.ServiceClientBase.BrisaRiaProperties.UpdatePath), which the Ixtelin.Updater
// stand-in reads to know what is installed:
//   <Product Name="Emily3" Version="3.1.0" IconPath="..." LaunchPath="..." LaunchProgram="">
//     <Module Name="Synapse" Version="3.1.0" DisplayName="..."/>
//   </Product>
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ixtelin.ServiceClientBase;
using UpdateUtility.AccountManager;

namespace UpdateUtility
{
    public interface IUpdateUtil
    {
        void RegisterProduct(string productGuid, Version version, string iconPath);

        void SetLaunchDetails(string productGuid, string launchPath, string launchProgram);

        /// <summary>
        /// Registers (or replaces) one installed module of the product.
        /// </summary>
        void RegisterModule(string productGuid, string name, string version, ModuleResponse module);
    }

    public class UpdateUtil : IUpdateUtil
    {
        private readonly RequestHandler _requestHandler;
        private readonly AccountManagerClient _accountManager;

        public UpdateUtil(RequestHandler requestHandler, AccountManagerClient accountManager)
        {
            _requestHandler = requestHandler;
            _accountManager = accountManager;
        }

        public void RegisterProduct(string productGuid, Version version, string iconPath)
        {
            Update(productGuid, product =>
            {
                product.SetAttributeValue("Version", version?.ToString());
                product.SetAttributeValue("IconPath", iconPath);
            });
        }

        public void SetLaunchDetails(string productGuid, string launchPath, string launchProgram)
        {
            Update(productGuid, product =>
            {
                product.SetAttributeValue("LaunchPath", launchPath);
                product.SetAttributeValue("LaunchProgram", launchProgram);
            });
        }

        public void RegisterModule(string productGuid, string name, string version, ModuleResponse module)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A module needs a name.", nameof(name));

            Update(productGuid, product =>
            {
                product.Elements("Module").Where(m => (string)m.Attribute("Name") == name).Remove();
                product.Add(new XElement("Module",
                    new XAttribute("Name", name),
                    new XAttribute("Version", version ?? string.Empty),
                    new XAttribute("DisplayName", module?.DisplayName ?? name)));
            });
        }

        /// <summary>
        /// Reads the product's registration (a new one if there is none), changes it and writes it
        /// back.
        /// </summary>
        private static void Update(string productGuid, Action<XElement> change)
        {
            if (string.IsNullOrEmpty(productGuid) || productGuid.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                throw new ArgumentException("Not a product id: " + productGuid, nameof(productGuid));

            var folder = Path.Combine(BrisaRiaProperties.UpdatePath, "Products");
            var file = Path.Combine(folder, productGuid + ".xml");
            Directory.CreateDirectory(folder);

            var product = File.Exists(file) ? XDocument.Load(file).Root : new XElement("Product", new XAttribute("Name", productGuid));
            change(product);
            new XDocument(product).Save(file);
        }
    }
}
