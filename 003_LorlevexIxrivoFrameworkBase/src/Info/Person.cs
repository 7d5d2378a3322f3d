/*
 * Holds a designer's name parts, job and a list of directories. It reads and writes the name parts
 * as XML attributes and the directories as a Paths child element. DerivedSetDataByXml removes what
 * it consumes from the element it is given. ToString builds a short display name: the first
 * non-empty part in full, then initials.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Lorlevex.Ixrivo.Framework.Base.Info {
    /// <summary>
    ///     Информация о проектанте.
    /// </summary>
    public class Person : Element {
        internal static Person Guest = new Person("@guest", "Гость");
        /// <summary>
        /// Reading from XML appends to this list and keeps any entries already in it.
        /// </summary>
        public readonly List<DirectoryInfo> Paths = new List<DirectoryInfo>();

        public Person(string id = null, string label = null) : base(id, label) {}

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string Job { get; set; }

        protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null) {
            XElement xroot = base.DerivedSerializeToXml(xRoot, options, fileInfo);
            // Empty name parts are not written, so after reloading those properties keep whatever
            // value they had before.
            if (!string.IsNullOrEmpty(LastName)) xroot.Add(new XAttribute("LastName", LastName));
            if (!string.IsNullOrEmpty(FirstName)) xroot.Add(new XAttribute("FirstName", FirstName));
            if (!string.IsNullOrEmpty(MiddleName)) xroot.Add(new XAttribute("MiddleName", MiddleName));
            // The Paths element is written even when the list is empty.
            var xPaths = new XElement("Paths");
            foreach (var path in Paths) {
                xPaths.Add(new XElement("Path", PathHelper.GetRelativePath(path, null)));
            }
            xroot.Add(xPaths);		  
            return xroot;
        }
        protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file = null) {
            var res = base.DerivedSetDataByXml(xroot, file);

            //name + other attr
            foreach (var xAttribute in xroot.Attributes().ToList()) {
                // The attributes are copied with ToList above, so each recognized one can be
                // removed inside the loop; other attributes stay on the element.
                switch (xAttribute.Name.ToString()) {
                    case "FirstName":
                        FirstName = xAttribute.Value;
                        xAttribute.Remove();
                        break;
                    case "LastName":
                        LastName = xAttribute.Value;
                        xAttribute.Remove();
                        break;
                    case "MiddleName":
                        MiddleName = xAttribute.Value;
                        xAttribute.Remove();
                        break;
                }
            }

            //Paths
            XElement xPaths = xroot.Element("Paths");
            if (xPaths != null) {
                foreach (var xPath in xPaths.Elements("Path")) {
                    var pathVal = xPath.Value;
                    // Empty Path elements are skipped.
                    if (!string.IsNullOrEmpty(pathVal)) Paths.Add(new DirectoryInfo(pathVal));
                }
                // The Paths element is removed after reading, like the consumed attributes.
                xPaths.Remove();
                return res;
            }


            return res;
        }
        public override string ToString() {
            if (Id == "@guest") return "Гость";
            var builder = new StringBuilder();
            var names = new List<string> { LastName, FirstName, MiddleName };
            bool isFirstPart = true;
            // Example: LastName "Aaa", FirstName "bb", MiddleName "cc" gives "Aaa B.C."; if
            // LastName is empty, it gives "bb C."; a single part keeps its trailing space, as in
            // "Aaa ".
            foreach (var name in names.Where(str => !string.IsNullOrEmpty(str))) {
                string s = name;
                if (isFirstPart) {
                    s += ' ';
                } else {
                    s = string.Format("{0}.", Char.ToUpper(name[0]));
                }
                builder.AppendFormat("{0}", s);
                if (isFirstPart) isFirstPart = false;
            }
            return builder.ToString();
        }
    }
}
