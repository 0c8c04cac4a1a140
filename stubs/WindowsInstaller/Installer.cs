// Stand-in written for this project, not the vendor's library: the types of the WindowsInstaller COM type
// library that MainForm reads the installed version through. There is no COM on Mono, so the program never
// gets an instance (Type.GetTypeFromProgID throws and the caller catches it); without an installer database
// there are no related products and no product information.
using System.Collections.Generic;

namespace WindowsInstaller
{
    public class Installer
    {
        public Indexed<string, IEnumerable<string>> RelatedProducts { get; } = new Indexed<string, IEnumerable<string>>(upgradeCode => new string[0]);

        public Indexed2<string, string, string> ProductInfo { get; } = new Indexed2<string, string, string>((productCode, property) => string.Empty);
    }

    /// <summary>A COM indexed property with one argument.</summary>
    public class Indexed<TKey, TValue>
    {
        private readonly System.Func<TKey, TValue> get;

        public Indexed(System.Func<TKey, TValue> get) { this.get = get; }

        public TValue this[TKey key] { get { return get(key); } }
    }

    /// <summary>A COM indexed property with two arguments.</summary>
    public class Indexed2<TKey1, TKey2, TValue>
    {
        private readonly System.Func<TKey1, TKey2, TValue> get;

        public Indexed2(System.Func<TKey1, TKey2, TValue> get) { this.get = get; }

        public TValue this[TKey1 key1, TKey2 key2] { get { return get(key1, key2); } }
    }
}
