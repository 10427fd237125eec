/*
 * Holds a vendor's id, code and title together with its category's id, code and title, each
 * through a private backing field.
 */
namespace LordeFen.Core.Business.MaterialManagementBE
{
    public class VendorDetails
    {
        private int _VendorId;
        /// <summary>
        /// The backing fields use mixed casing such as _Vendorcode, while the public properties use
        /// VendorCode style, so code that maps by name must use the property names.
        /// </summary>
        private string _Vendorcode;
        private string _Vendortitle;
        private int _VendorCategoryId;
        private string _VendorCategorycode;
        private string _VendorCategorytitle;

        public int VendorId { get => _VendorId; set => _VendorId = value; }
        public string VendorCode { get => _Vendorcode; set => _Vendorcode = value; }
        public string VendorTitle { get => _Vendortitle; set => _Vendortitle = value; }
        /// <summary>
        /// The category values are stored beside the vendor values and are not looked up from
        /// VendorCategoryId.
        /// </summary>
        public int VendorCategoryId { get => _VendorCategoryId; set => _VendorCategoryId = value; }
        public string VendorCategoryCode { get => _VendorCategorycode; set => _VendorCategorycode = value; }
        public string VendorCategoryTitle { get => _VendorCategorytitle; set => _VendorCategorytitle = value; }
    }
}
