// Replacement for Google.Apis.YouTube.v3 (not served): the service, the videos insert upload and the
// video data that NewApiYouTubeUpload calls, on the served Google.Apis. The upload is Google.Apis'
// own resumable upload; YouTubeService.DefaultBaseUri is the server it goes to.
using System.Collections.Generic;
using System.IO;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util;
using Google.Apis.YouTube.v3.Data;
using Newtonsoft.Json;

namespace Google.Apis.YouTube.v3
{
    public class YouTubeService : BaseClientService
    {
        public static string DefaultBaseUri { get; set; } = "https://www.googleapis.com/";

        public YouTubeService(Initializer initializer) : base(initializer)
        {
            Videos = new VideosResource(this);
        }

        public VideosResource Videos { get; }
        public override string Name => "youtube";
        public override string BaseUri => DefaultBaseUri + BasePath;
        public override string BasePath => "youtube/v3/";
        public override IList<string> Features => new string[0];

        public class Scope
        {
            public const string YoutubeUpload = "https://www.googleapis.com/auth/youtube.upload";
        }
    }

    public class VideosResource
    {
        private readonly IClientService _service;

        public VideosResource(IClientService service)
        {
            _service = service;
        }

        public virtual InsertMediaUpload Insert(Video body, string part, Stream stream, string contentType)
        {
            return new InsertMediaUpload(_service, body, part, stream, contentType);
        }

        /// <summary>
        /// Only the part query parameter is offered, where the library's upload also takes others
        /// such as notifySubscribers.
        /// </summary>
        public class InsertMediaUpload : ResumableUpload<Video, Video>
        {
            public InsertMediaUpload(IClientService service, Video body, string part, Stream stream, string contentType)
                : base(service, "/upload/" + service.BasePath + "videos", "POST", stream, contentType)
            {
                Body = body;
                Part = part;
            }

            [RequestParameter("part", RequestParameterType.Query)]
            public virtual string Part { get; set; }
        }
    }
}

namespace Google.Apis.YouTube.v3.Data
{
    /// <summary>
    /// Only id, snippet, status and etag are mapped, where the library's Video has more parts, such
    /// as statistics; Json.NET drops other fields of a response.
    /// </summary>
    public class Video : IDirectResponseSchema
    {
        [JsonProperty("id")] public virtual string Id { get; set; }
        [JsonProperty("snippet")] public virtual VideoSnippet Snippet { get; set; }
        [JsonProperty("status")] public virtual VideoStatus Status { get; set; }
        [JsonProperty("etag")] public virtual string ETag { get; set; }
    }

    public class VideoSnippet
    {
        [JsonProperty("title")] public virtual string Title { get; set; }
        [JsonProperty("description")] public virtual string Description { get; set; }
        [JsonProperty("tags")] public virtual IList<string> Tags { get; set; }
        [JsonProperty("categoryId")] public virtual string CategoryId { get; set; }
    }

    public class VideoStatus
    {
        [JsonProperty("privacyStatus")] public virtual string PrivacyStatus { get; set; }
    }
}
