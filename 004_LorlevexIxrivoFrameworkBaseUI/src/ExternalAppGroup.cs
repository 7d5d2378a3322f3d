/*
 * A composite group read from a Group XML element that holds a list of ExternalApp items.
 */
using System.Collections.Generic;

namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    public class ExternalAppGroup : Composite<ExternalAppGroup>
    {
        public ExternalAppGroup(string id, string label) : base(id, label)
        {
            // The app list uses the group's own id and label.
            ExternalApps = new ListGroup<ExternalApp>(id, label);
        }

        public override IEnumerable<string> AllowedXmlNames { get { yield return "Group"; } }

        public readonly ListGroup<ExternalApp> ExternalApps;
    }
}
