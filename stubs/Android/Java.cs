// Stand-in for the Java.* bindings of Mono.Android: the Java base object, files and streams on
// the host's file system, URLs, the local host address and process execution.
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace Java.Lang
{
    /// <summary>Base of every bound Java object; disposing only releases the (absent) peer.</summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }

    public class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();

        public static Runtime GetRuntime() => runtime;

        /// <summary>Starts the program named by the first element with the rest as arguments.</summary>
        public Process Exec(string[] cmdarray)
        {
            var info = new System.Diagnostics.ProcessStartInfo(cmdarray[0]);
            foreach (var a in cmdarray.Skip(1)) info.ArgumentList.Add(a);
            return new Process(System.Diagnostics.Process.Start(info));
        }
    }

    public class Process : Object
    {
        readonly System.Diagnostics.Process process;
        internal Process(System.Diagnostics.Process process) { this.process = process; }

        public int WaitFor()
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}

namespace Java.IO
{
    public class IOException : Exception
    {
        public IOException(string message = null, Exception inner = null) : base(message, inner) { }
    }

    /// <summary>A path on the host's file system; ToString gives the path, as Java's does.</summary>
    public class File : Java.Lang.Object
    {
        internal readonly string Path;
        public File(string pathname) { Path = pathname; }

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            if (Directory.Exists(Path) && !Directory.EnumerateFileSystemEntries(Path).Any()) { Directory.Delete(Path); return true; }
            return false;
        }

        public override string ToString() => Path;
    }

    public class BufferedInputStream : Java.Lang.Object
    {
        readonly Stream stream;
        public BufferedInputStream(Stream @in) { stream = new BufferedStream(@in); }

        /// <summary>Bytes read, or -1 at the end of the stream.</summary>
        public int Read(byte[] buffer, int offset, int length)
        {
            try
            {
                int n = stream.Read(buffer, offset, length);
                return n == 0 ? -1 : n;
            }
            catch (System.IO.IOException e) { throw new IOException(e.Message, e); }
        }
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly FileStream stream;

        public FileOutputStream(File file)
        {
            try { stream = new FileStream(file.Path, FileMode.Create, FileAccess.Write); }
            catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException) { throw new IOException(e.Message, e); }
        }

        public void Write(byte[] buffer, int offset, int count) => stream.Write(buffer, offset, count);

        public void Close() => stream.Dispose();
    }
}

namespace Java.Net
{
    public class URL : Java.Lang.Object
    {
        readonly Uri uri;
        public URL(string spec) { uri = new Uri(spec); }

        /// <summary>The body of a GET of this address (through HeadlessDevice.HttpHandler).</summary>
        public Stream OpenStream()
        {
            try
            {
                using var client = new System.Net.Http.HttpClient(Android.App.HeadlessDevice.HttpHandler, false);
                return new MemoryStream(client.GetByteArrayAsync(uri).GetAwaiter().GetResult());
            }
            catch (Exception e) { throw new Java.IO.IOException(e.Message, e); }
        }
    }

    public class InetAddress : Java.Lang.Object
    {
        readonly string host, address;
        InetAddress(string host, string address) { this.host = host; this.address = address; }

        /// <summary>This machine's name and its first IPv4 address, else loopback.</summary>
        public static InetAddress LocalHost
        {
            get
            {
                var name = Dns.GetHostName();
                var ip = Dns.GetHostAddresses(name).FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) ?? IPAddress.Loopback;
                return new InetAddress(name, ip.ToString());
            }
        }

        public override string ToString() => host + "/" + address;
    }
}
