// Stand-in for the autoloader's update server (006), which cannot be had: an HTTP listener on this
// machine that signs users in from Users.txt ("name password" a line), lists the files under Files\
// as a manifest (each with the MD5 hash of its content as its version) and sends each file
// compressed (zip archive through DotNetZip, deflate or gzip) in numbered chunks of 64 KB.
// The PK folder (PK\configurator\version\...) is served through the autoloader's PK path: its newest
// version, a manifest of a version's files (named PK\...) and their chunks; it has no brands.
// While a file Updating.flag lies in the folder it answers the requests for a file's data (Chunk, Range)
// with 503, which the client reads as "the server is updating"; the chunk count is still given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace UpdateServer
{
    public class UpdateServerHost : IDisposable
    {
        public const int CHUNK_SIZE = 64 * 1024;

        private readonly string m_sFolder;
        private readonly HttpListener m_oListener = new HttpListener();
        private readonly Dictionary<string, Guid> m_oSessions = new Dictionary<string, Guid>();
        private readonly Dictionary<string, byte[]> m_oPacked = new Dictionary<string, byte[]>();

        /// <param name="Folder">holds Users.txt and the Files folder that is served.</param>
        /// <param name="Prefix">the address listened on, e.g. http://localhost:8085/AutoloaderService/</param>
        public UpdateServerHost(string Folder, string Prefix)
        {
            m_sFolder = Folder;
            m_oListener.Prefixes.Add(Prefix.EndsWith("/") ? Prefix : Prefix + "/");
        }

        public void Start()
        {
            m_oListener.Start();
            m_oListener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            m_oListener.Close();
        }

        private string FilesFolder
        {
            get { return Path.Combine(m_sFolder, "Files"); }
        }

        private void OnRequest(IAsyncResult Result)
        {
            HttpListenerContext oContext;
            try
            {
                oContext = m_oListener.EndGetContext(Result);
                m_oListener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // closed
            }
            try
            {
                Answer(oContext);
            }
            catch (FileNotFoundException)
            {
                Send(oContext, 404, "file not found");
            }
            catch (Exception ex)
            {
                Send(oContext, 500, ex.Message);
            }
        }

        private void Answer(HttpListenerContext Context)
        {
            HttpListenerRequest oRequest = Context.Request;
            string sAction = oRequest.Url.Segments[oRequest.Url.Segments.Length - 1];
            if (sAction == "Authenticate")
            {
                string[] asBody = ReadBody(oRequest).Split('\n');
                Guid gUser = CheckUser(asBody[0].Trim(), asBody.Length > 1 ? asBody[1].Trim() : string.Empty);
                if (gUser == Guid.Empty)
                {
                    Send(Context, 401, "bad user name or password");
                    return;
                }
                string sSession = Guid.NewGuid().ToString();
                lock (m_oSessions) m_oSessions[sSession] = gUser;
                Send(Context, 200, sSession + "\n" + gUser + "\n" + DateTime.UtcNow.AddHours(8).ToString("o"));
                return;
            }
            Guid gSessionUser;
            lock (m_oSessions)
            {
                if (!m_oSessions.TryGetValue(oRequest.QueryString["session"] ?? string.Empty, out gSessionUser))
                {
                    Send(Context, 401, "no session");
                    return;
                }
            }
            string sFile = oRequest.QueryString["file"];
            switch (sAction)
            {
                case "Manifest":
                    Send(Context, 200, BuildManifest(new[] { FilesFolder }));
                    break;
                case "ChunkCount":
                case "Chunk":
                    if (sAction == "Chunk" && Updating(Context))
                        return;
                    int iZip = int.Parse(oRequest.QueryString["zip"] ?? "0");
                    byte[] abPacked = Pack(LocalPath(sFile), iZip);
                    int iCount = (abPacked.Length + CHUNK_SIZE - 1) / CHUNK_SIZE;
                    if (sAction == "ChunkCount")
                    {
                        Send(Context, 200, iCount.ToString());
                        return;
                    }
                    // chunks are numbered from 1
                    int iIndex = int.Parse(oRequest.QueryString["index"]);
                    if (iIndex < 1 || iIndex > iCount)
                    {
                        Send(Context, 404, "no such chunk");
                        return;
                    }
                    int iOffset = (iIndex - 1) * CHUNK_SIZE;
                    Context.Response.AddHeader("X-Zip-Type", iZip.ToString());
                    Send(Context, 200, abPacked, iOffset, Math.Min(CHUNK_SIZE, abPacked.Length - iOffset));
                    break;
                case "FileSize":
                    Send(Context, 200, new FileInfo(LocalPath(sFile)).Length.ToString());
                    break;
                case "Range":
                    if (Updating(Context))
                        return;
                    byte[] abFile = File.ReadAllBytes(LocalPath(sFile));
                    int iStart = int.Parse(oRequest.QueryString["offset"]);
                    int iLength = Math.Min(int.Parse(oRequest.QueryString["length"]), abFile.Length - iStart);
                    Send(Context, 200, abFile, iStart, iLength);
                    break;
                case "Record":
                case "Machine":
                    File.AppendAllText(Path.Combine(m_sFolder, sAction + "s.log"), gSessionUser + "\t" + ReadBody(oRequest) + Environment.NewLine);
                    Send(Context, 200, "ok");
                    break;
                case "PKVersion":
                    // the newest PK version of the PK folder (PK\configurator\version\...)
                    int iNewest = PKVersionFolders().Select(d => int.Parse(Path.GetFileName(d))).DefaultIfEmpty(0).Max();
                    Send(Context, iNewest > 0 ? 200 : 404, iNewest > 0 ? iNewest.ToString() : "no PK");
                    break;
                case "ConfiguratorVersion":
                    // the configurator version's ID (the PK version) and its path
                    Send(Context, 200, oRequest.QueryString["pk"] + "\nPK");
                    break;
                case "BrandVersions":
                    // no brands: each PK version is served whole
                    Send(Context, 200, string.Empty);
                    break;
                case "PKManifest":
                    Send(Context, 200, BuildManifest(PKVersionFolders().Where(d => Path.GetFileName(d) == oRequest.QueryString["pk"])));
                    break;
                default:
                    Send(Context, 404, "not served: " + sAction);
                    break;
            }
        }

        /// <summary>True (answered 503, server updating) while Updating.flag lies in the folder.</summary>
        private bool Updating(HttpListenerContext Context)
        {
            if (!File.Exists(Path.Combine(m_sFolder, "Updating.flag")))
                return false;
            Send(Context, 503, "server updating");
            return true;
        }

        /// <summary>The user's ID when Users.txt holds the name with that password, else Guid.Empty.</summary>
        private Guid CheckUser(string UserName, string Password)
        {
            string sUsers = Path.Combine(m_sFolder, "Users.txt");
            if (UserName.Length == 0 || !File.Exists(sUsers))
            {
                return Guid.Empty;
            }
            foreach (string sLine in File.ReadAllLines(sUsers))
            {
                string[] asParts = sLine.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (asParts.Length == 2 && asParts[0] == UserName && asParts[1] == Password)
                {
                    using (MD5 oMD5 = MD5.Create())
                    {
                        return new Guid(oMD5.ComputeHash(Encoding.UTF8.GetBytes(UserName.ToLowerInvariant())));
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>The version folders of the PK folder (PK\configurator\version).</summary>
        private IEnumerable<string> PKVersionFolders()
        {
            string sPK = Path.Combine(m_sFolder, "PK");
            return Directory.Exists(sPK) ? Directory.GetDirectories(sPK).SelectMany(Directory.GetDirectories).Where(d => Path.GetFileName(d).All(char.IsDigit)) : new string[0];
        }

        /// <summary>A served file: a PK file (PK\...) of the folder, else one of Files.</summary>
        private string LocalPath(string ServerName)
        {
            string sRelative = (ServerName ?? string.Empty).Replace('\\', '/').TrimStart('/');
            string sRoot = sRelative.StartsWith("PK/", StringComparison.Ordinal) ? m_sFolder : FilesFolder;
            string sPath = Path.GetFullPath(Path.Combine(sRoot, sRelative));
            if (!sPath.StartsWith(Path.GetFullPath(sRoot), StringComparison.Ordinal) || !File.Exists(sPath))
            {
                throw new FileNotFoundException(ServerName);
            }
            return sPath;
        }

        /// <summary>The manifest of the files under the folders, named from the server folder's Files (PK files from the server folder).</summary>
        private string BuildManifest(IEnumerable<string> Folders)
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oRoot = oDoc.CreateElement("AutoloaderManifest");
            oDoc.AppendChild(oRoot);
            XmlElement oFiles = oDoc.CreateElement("Files");
            oFiles.SetAttribute("DownloadType", "ChunkedNCompressed");
            oRoot.AppendChild(oFiles);
            foreach (string sFolder in Folders.Where(Directory.Exists))
            {
                int iRootLength = Path.GetFullPath(sFolder == FilesFolder ? FilesFolder : m_sFolder).TrimEnd('/', '\\').Length;
                foreach (string sPath in Directory.GetFiles(sFolder, "*", SearchOption.AllDirectories))
                {
                    XmlElement oFile = oDoc.CreateElement("File");
                    oFile.SetAttribute("Name", Path.GetFullPath(sPath).Substring(iRootLength).Replace('/', '\\'));
                    oFile.SetAttribute("BasePath", string.Empty);
                    oFile.SetAttribute("Version", Hash(sPath));
                    oFile.SetAttribute("ZipType", "Zip");
                    oFile.SetAttribute("FileChunkSize", CHUNK_SIZE.ToString());
                    oFile.SetAttribute("TimeStamp", File.GetLastWriteTimeUtc(sPath).ToString("o", CultureInfo.InvariantCulture));
                    oFiles.AppendChild(oFile);
                }
            }
            return oDoc.OuterXml;
        }

        private static string Hash(string FilePath)
        {
            using (MD5 oMD5 = MD5.Create())
            using (FileStream oStream = File.OpenRead(FilePath))
            {
                return Convert.ToBase64String(oMD5.ComputeHash(oStream));
            }
        }

        /// <summary>The file packed the asked way: 0 a zip archive holding it, 1 deflate, 2 gzip.</summary>
        private byte[] Pack(string FilePath, int ZipType)
        {
            string sKey = FilePath + "|" + ZipType + "|" + File.GetLastWriteTimeUtc(FilePath).Ticks;
            lock (m_oPacked)
            {
                byte[] abPacked;
                if (m_oPacked.TryGetValue(sKey, out abPacked))
                {
                    return abPacked;
                }
                MemoryStream oOut = new MemoryStream();
                switch (ZipType)
                {
                    case 0:
                        using (Ionic.Zip.ZipFile oZip = new Ionic.Zip.ZipFile())
                        {
                            oZip.AddFile(FilePath, string.Empty);
                            oZip.Save(oOut);
                        }
                        break;
                    case 1:
                        byte[] abDeflated = Ionic.Zlib.DeflateStream.CompressBuffer(File.ReadAllBytes(FilePath));
                        oOut.Write(abDeflated, 0, abDeflated.Length);
                        break;
                    default:
                        using (GZipStream oGZip = new GZipStream(oOut, CompressionMode.Compress, true))
                        {
                            byte[] abFile = File.ReadAllBytes(FilePath);
                            oGZip.Write(abFile, 0, abFile.Length);
                        }
                        break;
                }
                abPacked = oOut.ToArray();
                m_oPacked[sKey] = abPacked;
                return abPacked;
            }
        }

        private static string ReadBody(HttpListenerRequest Request)
        {
            using (StreamReader oReader = new StreamReader(Request.InputStream, Encoding.UTF8))
            {
                return oReader.ReadToEnd();
            }
        }

        private static void Send(HttpListenerContext Context, int Status, string Text)
        {
            byte[] abText = Encoding.UTF8.GetBytes(Text);
            Send(Context, Status, abText, 0, abText.Length);
        }

        private static void Send(HttpListenerContext Context, int Status, byte[] Data, int Offset, int Count)
        {
            Context.Response.StatusCode = Status;
            Context.Response.ContentLength64 = Count;
            Context.Response.OutputStream.Write(Data, Offset, Count);
            Context.Response.OutputStream.Close();
        }
    }
}
