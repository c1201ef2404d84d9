/*
 * Loads a component's localized resources from resources embedded in the main assembly, in place
 * of satellite assemblies. A lookup tries the requested culture and then its parent. The neutral
 * language is left to the base manager, and every other culture falls back to embedded English
 * before the base manager. Sets found here are cached in ResourceSets under the requested culture.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Jalbeno.Update.Core
{
    class SingleAssemblyComponentResourceManager
        : ComponentResourceManager
    {
        private CultureInfo m_neutralResourcesCulture;
        private readonly Type m_contextType;

        public SingleAssemblyComponentResourceManager(Type t)
            : base(t)
        {
            m_contextType = t;
        }

        protected override ResourceSet InternalGetResourceSet(CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            // A cached set for this culture is returned immediately without touching the assembly.
            ResourceSet resourceSet = (ResourceSet)ResourceSets[culture];
            if (resourceSet == null)
            {
                if (m_neutralResourcesCulture == null)
                {
                    // The assembly's neutral resources language is looked up once and reused.
                    m_neutralResourcesCulture = GetNeutralResourcesLanguage(MainAssembly);
                }

                if (m_neutralResourcesCulture.Equals(culture))
                {
                    // Mapping the neutral language to the invariant culture selects the resource
                    // name without a culture suffix.
                    culture = CultureInfo.InvariantCulture;
                }

                string resourceFileName = GetResourceFileName(culture);
                Stream stream = MainAssembly.GetManifestResourceStream(m_contextType, resourceFileName);
                // A specific culture such as de-AT falls back to de when it has no embedded
                // resources of its own.
                if (stream == null && culture.IsNeutralCulture == false)
                {
                    resourceFileName = GetResourceFileName(culture.Parent);
                    stream = MainAssembly.GetManifestResourceStream(m_contextType, resourceFileName);
                }
                if (stream != null)
                {
                    resourceSet = new ResourceSet(stream);
                    // The set is cached under the culture asked for, even when it came from the
                    // parent.
                    AddResourceSet(ResourceSets, culture, ref resourceSet);
                }
                else if (m_neutralResourcesCulture.Equals(culture) || (!culture.IsNeutralCulture && m_neutralResourcesCulture.Equals(culture.Parent)))
                {
                    // For the neutral language or one of its specific cultures, lookup is left to
                    // the base resource manager.
                    resourceSet = base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
                }
                else
                {
                    // Any other culture with no embedded match, such as fr-FR without fr
                    // resources, gets the embedded English set if it exists.
                    var englishCulture = new CultureInfo("en");
                    resourceFileName = GetResourceFileName(englishCulture);
                    stream = MainAssembly.GetManifestResourceStream(m_contextType, resourceFileName);
                    if (stream != null)
                    {
                        resourceSet = new ResourceSet(stream);
                        AddResourceSet(ResourceSets, culture, ref resourceSet);
                    }
                    else
                    {
                        resourceSet = base.InternalGetResourceSet(culture, createIfNotExists, tryParents);
                    }
                }
            }
            return resourceSet;
        }

        /// <summary>
        /// Another thread may have cached a set for the same culture first. The cached one is then
        /// kept, the new one is disposed and rs is switched to the cached set.
        /// </summary>
        private static void AddResourceSet(Hashtable localResourceSets, CultureInfo culture, ref ResourceSet rs)
        {
            lock (localResourceSets)
            {
                ResourceSet value = (ResourceSet)localResourceSets[culture];
                if (value != null)
                {
                    if (!object.Equals(value, rs))
                    {
                        rs.Dispose();
                        rs = value;
                    }
                }
                else
                {
                    localResourceSets.Add(culture, rs);
                }
            }
        }
    }
}
