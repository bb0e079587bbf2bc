/*
 * A process-wide registry of Downloader objects that lets a download be found again by its video
 * URL. The single instance is created by the nested class the first time Instance is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyDownloader.Core;

namespace DownloaderCommon {
    public class PersistentDownloaders : IPersistentDownloaders {

        private PersistentDownloaders() {}

        public static PersistentDownloaders Instance {
            get { return SingletonNested.Instance; }
        }

        private class SingletonNested {
            internal static PersistentDownloaders Instance = new PersistentDownloaders();
        }

        private List<Downloader> _downloaders = null;

        private List<string> _videoUrls = new List<string>();

        public List<Downloader> Downloaders
        {
            get { return _downloaders; }
        }

        /// <summary>
        /// Replaces the downloader list but appends to the URL list; Downloaders stays null until
        /// this runs.
        /// </summary>
        public void Initialize(IEnumerable<Downloader> downloaders) {
            _downloaders = new List<Downloader>(downloaders);

            _videoUrls.AddRange(_downloaders.Select(downloader => downloader.ResourceLocation.QualityInfo.m_url));
        }

        public IDownloader GetDownloader(string videoUrl)
        {
            // Returns the first downloader whose URL matches exactly, or null.
            return _videoUrls.Contains(videoUrl) ? _downloaders.Find(downloader => downloader.ResourceLocation.QualityInfo.m_url == videoUrl) : null;
        }
    }
}
