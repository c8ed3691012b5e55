// Stand-in for UpdateUtility.ModulesResponse (vendor library, not in the repo): the update
// service's module list as XML (XmlSerializer), the shape installers hand their modules over in:
//   <ModulesResponse><Modules><Module><Name/><Version/>...</Module></Modules></ModulesResponse>
using System.Collections.Generic;
using System.Xml.Serialization;

namespace UpdateUtility
{
    [XmlRoot("ModulesResponse")]
    public class ModulesResponse
    {
        [XmlArray("Modules")]
        [XmlArrayItem("Module")]
        public List<ModuleResponse> Modules { get; set; }
    }

    /// <summary>
    /// One module of a ModulesResponse.
    /// </summary>
    public class ModuleResponse
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public bool IsPrimary { get; set; }
    }
}
