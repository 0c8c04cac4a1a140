// Stand-in written for this project, not the vendor's library: the types of the WindowsInstaller COM type
// library that MainForm reads the installed version through. There is no COM on Mono, so the program never
// gets an instance (Type.GetTypeFromProgID throws and the caller catches it); without an installer database
// there are no related products and no product information.
using System.Collections.Generic;

namespace WindowsInstaller
{
    public class Installer
    {
        public RelatedProductsProperty RelatedProducts { get; } = new RelatedProductsProperty();

        public ProductInfoProperty ProductInfo { get; } = new ProductInfoProperty();
    }

    /// <summary>The COM indexed property RelatedProducts[upgradeCode].</summary>
    public class RelatedProductsProperty
    {
        public IEnumerable<string> this[string upgradeCode] { get { return new string[0]; } }
    }

    /// <summary>The COM indexed property ProductInfo[productCode, property].</summary>
    public class ProductInfoProperty
    {
        public string this[string productCode, string property] { get { return string.Empty; } }
    }
}
