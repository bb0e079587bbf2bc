/*
 * Static helpers for page parsing. They copy header collections onto requests, cut text out
 * between two marker strings, read attribute or element text from XML fetched with HTTPOperations,
 * pull keys out of URLs, read byte ranges from files or over HTTP, and convert duration, size and
 * encoding forms. Most methods report success as a bool and pass results back through ref
 * parameters, catching every exception and returning false. The six-argument GetHtmlElement is the
 * search that the other overloads and IsExpressionExist call. The XML readers fetch their own
 * document through RequestSource, so each call costs one HTTP request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Net;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using AlvaLin;
using System.Security.Cryptography;
using System.Globalization;

namespace ValriNo
{
    public static class Misc
    {
        /// <summary>
        /// set custom http headers to http request
        /// </summary>
        /// <param name="request">http request</param>
        /// <param name="collection">header collection</param>
        public static void SetHeadersToWebRequest(HttpWebRequest request, WebHeaderCollection collection)
        {
            // Headers that HttpWebRequest keeps as properties are mapped onto those properties,
            // and all others go through the Headers indexer. The switch is case-sensitive, so a
            // name written in another case falls to the default branch, where the indexer may
            // reject it. Content-Length and the date headers are parsed, and a malformed value
            // throws out of this method.
            foreach (string header in collection)
            {
                switch (header)
                {
                    case "Accept":
                        request.Accept = collection[header];
                        break;
                    case "Connection":
                        request.Connection = collection[header];
                        break;
                    case "Content-Length":
                        request.ContentLength = long.Parse(collection[header]);
                        break;
                    case "Content-Type":
                        request.ContentType = collection[header];
                        break;
                    case "Date":
                        request.Date = DateTime.Parse(collection[header]);
                        break;
                    case "Expect":
                        request.Expect = collection[header];
                        break;
                    case "Host":
                        request.Host = collection[header];
                        break;
                    case "If-Modified-Since":
                        request.IfModifiedSince = DateTime.Parse(collection[header]);
                        break;
                    case "Referer":
                        request.Referer = collection[header];
                        break;
                    case "Transfer-Encoding":
                        request.TransferEncoding = collection[header];
                        break;
                    case "User-Agent":
                        request.UserAgent = collection[header];
                        break;
                    default:
                        request.Headers[header] = collection[header];
                        break;
                }
            }
        }

        /// <summary>
        /// get certain html tag located between 2 expressions,
        /// with position of the final expression
        /// </summary>
        /// <param name="htmlDoc">html document</param>
        /// <param name="startExpr">start expression</param>
        /// <param name="finalExpr">final expression</param>
        /// <param name="htmlElement">result</param>
        /// <param name="finalExprPos">position of the final expression</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetHtmlElement(string htmlDoc,
             string startExpr, string finalExpr, ref string htmlElement, ref int finalExprPos)
        {
            // Delegates with addPos 0; finalExprPos receives the index where finalExpr begins.
            return GetHtmlElement(htmlDoc, startExpr, finalExpr, 0, ref htmlElement, ref finalExprPos);
        }

        /// <summary>
        /// get certain html tag located between 2 expressions
        /// </summary>
        /// <param name="htmlDoc">html document</param>
        /// <param name="startExpr">start expression</param>
        /// <param name="finalExpr">final expression</param>
        /// <param name="htmlElement">result</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetHtmlElement(string htmlDoc,
             string startExpr, string finalExpr, ref string htmlElement)
        {
            // fake only receives the end position, which this overload does not return.
            int fake = 0;
            return GetHtmlElement(htmlDoc, startExpr, finalExpr, 0, ref htmlElement, ref fake);
        }

        /// <summary>
        /// get certain html tag located between 2 expressions,
        /// with additional position of letters included in the result
        /// </summary>
        /// <param name="htmlDoc">html document</param>
        /// <param name="startExpr">start expression</param>
        /// <param name="finalExpr">final expression</param>
        /// <param name="addPos">additional position</param>
        /// <param name="htmlElement">result</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetHtmlElement(string htmlDoc, string startExpr, string finalExpr, int addPos, ref string htmlElement)
        {
            int fake = 0;
            return GetHtmlElement(htmlDoc, startExpr, finalExpr, addPos, ref htmlElement, ref fake);
        }

        /// <summary>
        /// get certain html tag located between 2 expressions,
        /// with additional position of letters included in the result,
        /// and more...
        /// </summary>
        /// <param name="htmlDoc">html document</param>
        /// <param name="startExpr">start expression</param>
        /// <param name="finalExpr">final expression</param>
        /// <param name="addPos">additional position</param>
        /// <param name="htmlElement">result</param>
        /// <param name="finalExprPos">result</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetHtmlElement(string htmlDoc,
             string startExpr, string finalExpr, int addPos, ref string htmlElement, ref int finalExprPos)
        {
            // Scans for the first startExpr, then for the first finalExpr after it, and returns
            // the text between them plus addPos further characters. For example, '<b>hi</b>x' with
            // '<b>' and '</b>' gives 'hi' and finalExprPos 5, while addPos 1 gives 'hi<'. With
            // addPos zero or positive, only the first startExpr is tried: if no finalExpr follows
            // it, the call returns false. Any exception, such as a null document, leaves
            // htmlElement as it was and returns false.
            try
            {
                //если начального выражения нет в докуменет,
                //то алгоритм сразу переходи к поиску конечного выражения
                for (int i = 0; i < htmlDoc.Length; i++)
                {
                    // With a null startExpr, the result runs from the start of the document up to
                    // the first finalExpr plus addPos characters; both being null throws and ends
                    // in false.
                    if (startExpr == null)
                    {
                        for (int j = 0; j < htmlDoc.Length; j++)
                        {
                            // Same window bound as in the start-marker branch below.
                            if ((j + finalExpr.Length + addPos) <= htmlDoc.Length)
                            {
                                if (htmlDoc.Substring(j, finalExpr.Length).Equals(finalExpr))
                                {
                                    htmlElement = htmlDoc.Substring(0, j + addPos);
                                    finalExprPos = j;
                                    return true;
                                }
                                continue;
                            }
                            else
                            {
                                htmlElement = null;
                                return false;
                            }
                        }
                    }
                    else if ((i + startExpr.Length) <= htmlDoc.Length)
                    {
                        // Ordinal, case-sensitive comparison at each index.
                        if (htmlDoc.Substring(i, startExpr.Length).Equals(startExpr))
                        {
                            // A null finalExpr returns everything after the start marker; addPos
                            // is ignored and finalExprPos is left unchanged.
                            if (finalExpr == null)
                            {
                                htmlElement = htmlDoc.Substring(i + startExpr.Length,
                                     htmlDoc.Length - i - startExpr.Length);
                                return true;
                            }
                            for (int j = (i + startExpr.Length); j < htmlDoc.Length; j++)
                            {
                                // The bound needs room for finalExpr and addPos more characters,
                                // so with a positive addPos a finalExpr ending within addPos
                                // characters of the document end is not found.
                                if ((j + finalExpr.Length + addPos) <= htmlDoc.Length)
                                {
                                    if (htmlDoc.Substring(j, finalExpr.Length).Equals(finalExpr))
                                    {
                                        // Length is the gap between the markers plus addPos; a
                                        // negative addPos that makes it negative throws and ends
                                        // in the catch with false.
                                        htmlElement = htmlDoc.Substring((i + startExpr.Length),
                                         (j - i - startExpr.Length + addPos));
                                        finalExprPos = j;
                                        return true;
                                    }
                                    continue;
                                }
                                else
                                {
                                    htmlElement = null;
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached once startExpr no longer fits in the remaining text, i.e. the
                        // start marker is absent.
                        htmlElement = null;
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            // Reached, for instance, with an empty document, where the loop never runs and
            // htmlElement is left unchanged.
            return false;
        }

        /// <summary>
        /// returns if expression exists in html document
        /// </summary>
        /// <param name="htmlDocument">html document</param>
        /// <param name="expression">expression to find</param>
        /// <param name="isExist">expression exists or not</param>
        /// <returns>true - success, false - fail</returns>
        public static bool IsExpressionExist(string htmlDocument, string expression, ref bool isExist)
        {
            // Returns true only when the expression is found. Not finding it returns false with
            // isExist false, and an expression shorter than two characters throws inside and
            // returns false with isExist unchanged.
            if (htmlDocument == null || expression == null)
            {
                isExist = false;
                return false;
            }
            try
            {
                string htmlElement = null;
                // The expression is split into a start (all but the last two characters), an
                // expected middle character and a final character. For example, 'id=7;' searches
                // from 'id=' to ';' and needs the text between to be exactly '7'. Only the first
                // 'id=' is checked, so 'id=3; id=7;' reports false.
                if (GetHtmlElement(htmlDocument, expression.Substring(0, expression.Length - 2),
                     expression.Substring(expression.Length - 1), ref htmlElement) == false)
                {
                    isExist = false;
                    return false;
                }
                if (htmlElement.Equals(expression.Substring(expression.Length - 2, 1)) == false)
                {
                    isExist = false;
                    return false;
                }
                isExist = true;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// reads the requested attributes of a single xml tag
        /// </summary>
        /// <param name="xmlUrl">xml document url</param>
        /// <param name="tagName">tag name</param>
        /// <param name="attributeList">attribute names</param>
        /// <param name="valueTable">attribute values by name</param>
        /// <returns>true - all attributes found, false - otherwise</returns>
        public static bool ParseXml(string xmlUrl, string tagName, List<string> attributeList, ref Hashtable valueTable)
        {
            if (xmlUrl == null || tagName == null || attributeList == null || attributeList.Count == 0)
            {
                return false;
            }
            try
            {
                // Once the arguments pass the checks, valueTable is always replaced with a fresh
                // table, dropping anything the caller passed in.
                valueTable = new Hashtable();
                // Fetched with RequestSource's default headers and cookie use, so every call
                // performs one HTTP request.
                StringReader strReader = new StringReader(HTTPOperations.Instance.RequestSource(xmlUrl));
                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external DTDs and entities named by the document are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strReader);
                XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(tagName);
                // Exactly one element named tagName must exist; none or several both return false.
                if (xmlNodeList.Count == 0)
                {
                    return false;
                }
                if (xmlNodeList.Count != 1)
                {
                    return false;
                }
                XmlAttributeCollection xmlAttrCol = xmlNodeList[0].Attributes;
                if (xmlAttrCol == null || xmlAttrCol.Count == 0)
                {
                    return false;
                }
                // Every attribute of the element is compared by exact, case-sensitive name with
                // each requested name, and unrequested attributes are skipped. A name listed twice
                // is stored once, so the count check at the end fails.
                for (int i = 0; i < xmlAttrCol.Count; i++)
                {
                    for (int j = 0; j < attributeList.Count; j++)
                    {
                        if (xmlAttrCol[i].Name.Equals(attributeList[j]))
                        {
                            valueTable.Add(attributeList[j], xmlAttrCol[i].Value);
                            break;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            if (valueTable == null || valueTable.Count == 0)
            {
                return false;
            }
            // True only if every requested name was found, e.g. asking for url and width on <video
            // url='a' height='2'/> stores only url and returns false.
            return (attributeList.Count == valueTable.Count);
        }

        /// <summary>
        /// reads the text of the first node with each given name
        /// </summary>
        /// <param name="xmlUrl">xml document url</param>
        /// <param name="nodeArr">node names</param>
        /// <param name="valueTable">node texts by name</param>
        /// <returns>true - all nodes found, false - otherwise</returns>
        public static bool ParseXmlValues(string xmlUrl, List<string> nodeArr, ref Hashtable valueTable)
        {
            if (xmlUrl == null || nodeArr == null || nodeArr.Count == 0)
            {
                return false;
            }
            try
            {
                // Leading spaces and tabs are trimmed because nothing may come before an XML
                // declaration; leading line breaks are not trimmed.
                StringReader strReader = new StringReader(HTTPOperations.Instance.RequestSource(xmlUrl).TrimStart(' ', '\t'));
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strReader);
                for (int i = 0; i < nodeArr.Count; i++)
                {
                    // Only the first element with each name is read, and its InnerText includes
                    // the text of all its descendants.
                    XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(nodeArr[i]);
                    if (xmlNodeList.Count == 0)
                    {
                        // A missing name stops at once, leaving in valueTable the entries already
                        // added for earlier names.
                        return false;
                    }
                    // A table passed in by the caller is kept and added to; a name already in it
                    // makes Add throw, which returns false.
                    if (valueTable == null)
                    {
                        valueTable = new Hashtable();
                    }
                    valueTable.Add(nodeArr[i], xmlNodeList[0].InnerText);
                }

            }
            catch
            {
                return false;
            }
            if (valueTable == null || valueTable.Count == 0)
            {
                return false;
            }
            // The count includes entries that were in the table before the call, e.g. one old
            // entry plus two names gives 3 against 2 and returns false.
            return (nodeArr.Count == valueTable.Count);
        }

        /// <summary>
        /// reads the text of the node with the given index for each given name
        /// </summary>
        /// <param name="xmlUrl">xml document url</param>
        /// <param name="nodeArr">node names</param>
        /// <param name="nodeNumList">node indexes</param>
        /// <param name="valueTable">node texts by name</param>
        /// <returns>true - all nodes found, false - otherwise</returns>
        public static bool ParseXmlValues(string xmlUrl, List<string> nodeArr, List<int> nodeNumList, ref Hashtable valueTable)
        {
            if (xmlUrl == null || nodeArr == null || nodeArr.Count == 0)
            {
                return false;
            }
            try
            {
                // Unlike the overload above, the fetched text is loaded without trimming.
                StringReader strReader = new StringReader(HTTPOperations.Instance.RequestSource(xmlUrl));
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(strReader);
                for (int i = 0; i < nodeArr.Count; i++)
                {
                    XmlNodeList xmlNodeList = xmlDoc.GetElementsByTagName(nodeArr[i]);
                    // nodeNumList[i] is a zero-based index among elements named nodeArr[i], so
                    // names {title} with indexes {1} read the second <title>. An index past the
                    // end returns false, and a list shorter than nodeArr throws inside and returns
                    // false.
                    if (xmlNodeList.Count <= nodeNumList[i])
                    {
                        return false;
                    }
                    // As above, an existing table is added to, and its old entries count in the
                    // final check.
                    if (valueTable == null)
                    {
                        valueTable = new Hashtable();
                    }
                    valueTable.Add(nodeArr[i], xmlNodeList[nodeNumList[i]].InnerText);
                }

            }
            catch
            {
                return false;
            }
            if (valueTable == null || valueTable.Count == 0)
            {
                return false;
            }
            return (nodeArr.Count == valueTable.Count);
        }

        //parse a value from an url query
        public static bool ParseVideoKey(string videoUrl,
             string startExpr, int keyLength, ref string key)
        {
            if (videoUrl == null || startExpr == null)
            {
                return false;
            }
            try
            {
                // Takes exactly keyLength characters after the first startExpr, e.g. 'v=' with 6
                // on '...?v=abc123&t=1' gives 'abc123'. The marker must be followed by at least
                // one character, and fewer than keyLength remaining characters make Substring
                // throw, giving false.
                for (int i = 0; i < videoUrl.Length; i++)
                {
                    if ((i + startExpr.Length) < videoUrl.Length)
                    {
                        if (videoUrl.Substring(i, startExpr.Length).Equals(startExpr))
                        {
                            key = videoUrl.Substring(i + startExpr.Length, keyLength);
                            break;
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            // Also returns true when startExpr never occurs; key then keeps the value it had.
            return true;
        }

        //parse a value from an url query
        public static bool ParseVideoKey(string videoUrl,
             string startExpr, string finalExpr, ref string key)
        {
            if (videoUrl == null || startExpr == null)
            {
                return false;
            }
            try
            {
                // Finds the first startExpr and returns the text up to the next finalExpr, e.g.
                // 'v=' and '&' on '...?v=abc&t=1' give 'abc'. The finalExpr must be followed by at
                // least one more character, so one that ends the string is not matched, and the
                // call returns false with key null.
                for (int i = 0; i < videoUrl.Length; i++)
                {
                    if ((i + startExpr.Length) < videoUrl.Length)
                    {
                        if (videoUrl.Substring(i, startExpr.Length).Equals(startExpr))
                        {
                            if (finalExpr != null)
                            {
                                for (int j = i + startExpr.Length; j < videoUrl.Length; j++)
                                {
                                    if ((j + finalExpr.Length) < videoUrl.Length)
                                    {
                                        if (videoUrl.Substring(j, finalExpr.Length).Equals(finalExpr))
                                        {
                                            key = videoUrl.Substring(i + startExpr.Length,
                                             j - i - startExpr.Length);
                                            return true;
                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        key = null;
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // A null finalExpr returns the rest of the string after the start
                                // marker.
                                key = videoUrl.Substring(i + startExpr.Length);
                                return true;
                            }
                        }
                    }
                    else
                    {
                        // Reached when the start marker is absent; unlike the keyLength overload,
                        // this returns false.
                        key = null;
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
            // Reached for an empty URL, where the loop never runs.
            return false;
        }

        /// <summary>
        /// gets certain number of bytes from the file
        /// </summary>
        /// <param name="filePath">path to file</param>
        /// <param name="startPos">start position</param>
        /// <param name="finalPos">final position</param>
        /// <param name="byteSeq">result - certain number of bytes</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetByteSequenceFromFile(string filePath, int startPos, int finalPos, ref byte[] byteSeq)
        {
            if (filePath == null || filePath.Length <= 0)
            {
                return false;
            }

            // The range is half-open: the bytes from startPos up to but not including finalPos are
            // read.
            if (startPos >= finalPos)
            {
                return false;
            }
            try
            {
                byteSeq = null;
                FileStream fsys = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                long length = fsys.Length;
                // finalPos is exclusive, so it may equal the length. For a 100-byte file, 10 and 20
                // read offsets 10 to 19, and 90 and 100 read the last ten bytes.
                if (startPos >= length || finalPos > length)
                {
                    fsys.Close();
                    return false;
                }
                fsys.Seek(startPos, SeekOrigin.Begin);
                byteSeq = new byte[finalPos - startPos];
                fsys.Read(byteSeq, 0, finalPos - startPos);
                fsys.Close();
                if (byteSeq == null || byteSeq.Length == 0)
                {
                    return false;
                }
            }
            catch
            {
                byteSeq = null;
                return false;
            }
            return true;
        }


        /// <summary>
        /// gets certain number of bytes from file via http
        /// </summary>
        /// <param name="fileUrl">url address</param>
        /// <param name="startPos">start position</param>
        /// <param name="finalPos">final position</param>
        /// <param name="byteSeq">result - certain number of bytes</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetByteSequenceFromHttp(string fileUrl, int startPos, int finalPos, ref byte[] byteSeq)
        {
            if (startPos >= finalPos)
            {
                return false;
            }
            HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(fileUrl, true);
            // AddRange sends the inclusive range bytes=startPos-finalPos, one byte more than the
            // finalPos - startPos read below, e.g. 0 and 100 ask for 101 bytes and keep the first
            // 100.
            req.AddRange(startPos, finalPos);
            req.Credentials = CredentialCache.DefaultCredentials;
            // The timeout is in milliseconds, about 27.8 hours.
            req.Timeout = 99999000;
            // Exceptions from the request or the read are not caught in this method, unlike the
            // file and length helpers; the response is closed either way.
            using (HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req))
            using (BinaryReader reader = new BinaryReader(resp.GetResponseStream()))
            {
                // ReadBytes returns fewer bytes if the stream ends first, and an empty result gives
                // false. If the server ignores the range and sends the whole file, the bytes come
                // from offset 0.
                byteSeq = reader.ReadBytes(finalPos - startPos);
            }
            if (byteSeq == null || byteSeq.Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// gets file size via http request
        /// </summary>
        /// <param name="fileUrl">file url</param>
        /// <param name="length">file size</param>
        /// <returns>true - success, false - fail</returns>
        public static bool GetFileLengthFromHttp(string fileUrl, ref long length)
        {
            if (fileUrl == null || fileUrl.Length <= 0)
            {
                return false;
            }
            try
            {
                HttpWebRequest req = GlobalSettings.HttpGen.Instance().CreateRequest(fileUrl, true);
                req.Credentials = CredentialCache.DefaultCredentials;
                req.Timeout = 99999000;
                HttpWebResponse resp = GlobalSettings.HttpGen.Instance().GetResponse(req);
                // Only the headers are used: Content-Length is -1 when the server sends none,
                // which ends in false, as does a zero length.
                length = resp.ContentLength;
                resp.Close();
            }
            catch
            {
                length = 0;
                return false;
            }

            return (length > 0);
        }

        public static long TotalSeconds(string durString)
        {
            // Reads the first h:m:s group, else the first m:s group with '00:' put in front, else
            // the whole string as a plain integer. For example, 'at 1:02:03' gives 3723, '4:05'
            // gives 245 and '90' gives 90; a null string makes Regex.Match throw.
            long seconds = 0;
            Match timeMatch = Regex.Match(durString, @"(\d+:\d+:\d+)");
            if (!timeMatch.Success)
            {
                timeMatch = Regex.Match(durString, @"(\d+:\d+)");
                if (timeMatch.Success)
                {
                    durString = "00:" + timeMatch.Groups[1];
                }
                else
                {
                    if (!Int64.TryParse(durString, out seconds))
                        seconds = 0;
                }
            }
            else
                durString = timeMatch.Groups[1].ToString();

            // Only a plain-integer parse with a nonzero result skips TimeSpan parsing. A clock
            // value that TimeSpan rejects, such as '75:00' read as 75 minutes, gives 0.
            if (seconds == 0)
            {
                TimeSpan time;
                if (TimeSpan.TryParse(durString, out time))
                {
                    seconds = (long)time.TotalSeconds;
                }
                else
                {
                    seconds = 0;
                }
            }
            return seconds;
        }

        public static bool ParseSec(ref string dur)
        {
            long seconds = 0;
            // Handles 'N min M sec' text: '3 min 20 sec' gives 180 + 20, so dur becomes '200', and
            // '5 min' gives '300'. The minute count is everything before ' min' and must be a
            // plain integer, or Convert.ToInt64 throws out of the method.
            if (dur.Contains("min"))
            {
                for (int i = 0; i < dur.Length; i++)
                {
                    if (i + " min".Length <= dur.Length)
                    {
                        if (dur.Substring(i, " min".Length).Equals(" min"))
                        {
                            seconds += (Convert.ToInt64(dur.Substring(0, i)) * 60);
                            for (int j = i + " min".Length; j < dur.Length; j++)
                            {
                                if (j + " sec".Length <= dur.Length)
                                {
                                    if (dur.Substring(j, " sec".Length).Equals(" sec"))
                                    {
                                        // The seconds are the text between ' min' plus one further
                                        // character and ' sec', so exactly one space must follow
                                        // 'min'.
                                        seconds += Convert.ToInt64(dur.Substring(i + " min".Length + 1,
                                             j - (i + " min".Length + 1)));
                                    }
                                }
                                else
                                    continue;
                            }
                        }
                    }
                    else
                        continue;
                }
            }
            else
            {
                // Without 'min', only a two-word 'N sec' form is accepted; dur becomes N as text
                // without a numeric check, and anything else returns false.
                string[] words = dur.Split(' ');
                if (words.Length == 2)
                {
                    if (words[1].Equals("sec"))
                    {
                        dur = words[0];
                        return true;
                    }
                }
            }

            // A total of zero, as from '0 min 0 sec' or from 'min' not preceded by a space,
            // returns false and leaves dur as it was.
            if (seconds == 0)
                return false;
            dur = Convert.ToString(seconds);
            return true;
        }

        public static double TotalBytes(string sizeText)
        {
            double bytes = 0;
            Match match = Regex.Match(sizeText, @"(\d+,{0,1}\d*)");
            if (match.Success)
            {
                // The comma is a decimal separator, turned into a dot and parsed with the
                // invariant culture, so '12,5 Mb' reads as 12.5 on any machine locale.
                bytes = double.Parse(match.Groups[1].ToString().Replace(",", "."), CultureInfo.InvariantCulture);
            }
            // Units are checked case-sensitively with Mb first: 12.5 Mb gives 12.5 * 1024 * 1024 =
            // 13107200, Kb multiplies by 1024, and any other text leaves the number as bytes.
            if (sizeText.Contains("Mb"))
            {
                bytes = bytes * 1024 * 1024;
            }
            else if (sizeText.Contains("Kb"))
            {
                bytes = bytes * 1024;
            }

            return bytes;
        }

        public static string ReEncode(Encoding fromEncoding, Encoding toEncoding, string text)
        {
            // The text's bytes in fromEncoding are converted to toEncoding bytes, which are then
            // read back as fromEncoding characters. For example, Windows-1252 to UTF-8 turns 'é'
            // (E9) into C3 A9, which comes back as 'Ã©'.
            return fromEncoding.GetString(Encoding.Convert(fromEncoding, toEncoding, fromEncoding.GetBytes(text)));
        }

        public static string EscapeByteArray(byte[] password1251)
        {
            // Every byte, letters and digits included, becomes %XX in upper-case hex, e.g. {0xC0,
            // 0x41} gives '%C0%41'; an empty array gives null because escStr starts as null.
            string escStr = null;
            for (int i = 0; i < password1251.Length; i++)
            {
                escStr += Uri.HexEscape((char)password1251[i]);
            }
            return escStr;
        }
    }
}
