/*
 * A Description attribute whose text is looked up by resource key, so the static ResourceManager
 * must be set before any such attribute is instantiated.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace DownloaderCommon {
    [Serializable]
    public class LocalizableDescriptionAttribute : DescriptionAttribute {
        public LocalizableDescriptionAttribute(string resourceKey)
            : base(ResourceManager.GetString(resourceKey)) {
        }

        public static ResourceManager ResourceManager { get; set; }
    }
}
