// Stand-in for Java.Lang and Java.IO of Mono.Android: the Java object base, char sequences and java.io.File.
using System;
using System.IO;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }
    }

    public interface ICharSequence { }

    public class SecurityException : Exception
    {
        public SecurityException(string message) : base(message) { }
    }

    /// <summary>A string handed over as a Java object (list items, mail text).</summary>
    internal class JavaString : Object, Android.Text.ISpanned
    {
        readonly string text;
        public JavaString(string text) { this.text = text; }
        public override string ToString() => text;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) { AbsolutePath = Path.GetFullPath(pathname); }
        public File(File parent, string child) : this(Path.Combine(parent.AbsolutePath, child)) { }

        public string AbsolutePath { get; }
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || Directory.Exists(AbsolutePath);
        public bool Mkdirs() { if (Directory.Exists(AbsolutePath)) return false; Directory.CreateDirectory(AbsolutePath); return true; }
        public bool SetReadable(bool readable, bool ownerOnly) => Exists();
        public override string ToString() => AbsolutePath;
    }
}
