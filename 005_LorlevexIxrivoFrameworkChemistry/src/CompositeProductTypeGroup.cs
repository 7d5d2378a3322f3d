/*
 * Reads a product-type catalog group from XML, where nested "ProdGroup" elements are kept only as
 * pending group IDs rather than built in place. ResolveReferences later turns those IDs into child
 * groups through a caller-supplied lookup. The pending ID list links the XML reading, the
 * resolving and the reporting of unresolved references, so reading must happen before resolving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Lorlevex.Ixrivo.Framework.Base;
using Lorlevex.Ixrivo.Framework.Log;
using Lorlevex.Ixrivo.Framework.Util;

namespace Lorlevex.Ixrivo.Framework.Chemistry
{
	/// <summary>
	/// Каталог, содержащий как типы комплектующих, так и другие каталоги с
	/// типами комплектующих
	/// </summary>
	public class CompositeProductTypeGroup : CompositeGroup<ProductType>
	{
		public CompositeProductTypeGroup(string id, string label = null)
			: base(id, label)
		{
		}

		protected override XElement DerivedSerializeToXml(XElement xRoot, string options = null, FileInfo fileInfo = null)
		{
			return base.DerivedSerializeToXml(xRoot, options, fileInfo);
		}

        public static Func<string, CompositeProductTypeGroup> Resolver;


	    public override IEnumerable<string> AllowedXmlNames
	    {
            get {yield return "ProdGroup";}
	    }

	    protected override bool DerivedSetDataByXml(XElement xroot, FileInfo file)
        {
			bool b = base.DerivedSetDataByXml(xroot, file);

			// ToList takes a snapshot, so each element can be removed from xroot inside the loop
			// without breaking the enumeration.
			foreach (var xProdGroup in xroot.Elements("ProdGroup").ToList())
			{
			    var refGroupId = XmlHelper.GetId(xProdGroup, true);
                // Duplicate IDs are kept as separate entries.
                _need2ResolveIds.Add(refGroupId);
			    xProdGroup.Remove();
			}

		    if (_need2ResolveIds.Count > 0)
		    {
		        var sb = new StringBuilder();
		        foreach (var id in _need2ResolveIds)
		        {
		            sb.AppendFormat("{0}, ", id);
		        }
                sb.Length -= 2;
		    }
			return b;
		}

        // содержит ID-шники элементов на которые надо сгенерить ссылки
        // т.е. ссылки в этой группе вложенной в другую группу.
        private readonly List<string> _need2ResolveIds = new List<string>();

	    public override bool ResolveReferences<T>(Func<string, XElement, T> nodeResolveFunction, out int resolved, out int unresolved)
	    {
	        resolved = 0;
	        unresolved = 0;

	        // Iterates a copy so resolved IDs can be removed during the loop, and unresolved IDs
	        // stay for a later call. With pending {A, B} and only A found, resolved=1,
	        // unresolved=1, and B remains.
	        foreach (var id in _need2ResolveIds.ToArray())
	        {
	            // A null result or a type other than CompositeProductTypeGroup counts as
	            // unresolved.
	            var group = nodeResolveFunction(id, null) as CompositeProductTypeGroup;
	            if (group != null)
	            {
	                ++resolved;
	                _need2ResolveIds.Remove(id);
	                Add(group);
	            }
	            else
	            {
	                ++unresolved;
	            }
	        }

			// Returns true when no IDs remain, which includes the case where none were pending.
			return _need2ResolveIds.Count == 0;
	    }

	    public override IEnumerable<KeyValuePair<string, XElement>> GetUnresolvedReferences()
	    {
	        // Only IDs are stored, so each pair has a null XElement.
	        return _need2ResolveIds.Select(id => new KeyValuePair<string, XElement>(id, null));
	    }
	}
}
