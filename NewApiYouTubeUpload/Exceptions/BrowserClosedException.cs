/*
 * Carries no data; Authorize treats it, inside an AggregateException, as DeclinedByUser.
 */
using System;

namespace NewApiYouTubeUpload.Exceptions
{
    public class BrowserClosedException: Exception
    {
        public BrowserClosedException()
        {
        }
    }
}
