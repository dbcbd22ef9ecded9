/*
 * Holds one product row as flat string properties. The first block is product-level fields. Next
 * come twenty numbered variation slots of five fields each, then nine numbered image slots. Every
 * member is an auto-property with a public getter and setter and no logic. Numeric-looking values
 * such as price, stock, weight and days to ship are therefore kept as text exactly as assigned.
 * Code that fills or reads this type must do its own parsing and validation, and must address each
 * numbered slot through its own property, since there is no collection or indexer.
 */
namespace Toolkit.Upload.Model
{
    /// <summary>
    /// There is no constructor or initializer, so all 119 string properties start as null until
    /// assigned. Nothing supplies a default currency, zero stock or empty text.
    /// </summary>
    public class ShopeeUploadProductExcelItem
    {
        /// <summary>
        /// The category list id is text, so it is not checked as a number or against any list here.
        /// </summary>
        public string ps_category_list_id { get; set; }
        public string ps_product_name { get; set; }
        public string ps_product_description { get; set; }
        /// <summary>
        /// Price stays in whatever textual form the caller wrote: "12.50" and "12,50" are both
        /// stored unchanged. Any decimal conversion happens elsewhere.
        /// </summary>
        public string ps_price { get; set; }
        /// <summary>
        /// Currency is a separate string, and nothing in this type ties it to the price or any
        /// variation price.
        /// </summary>
        public string ps_currency { get; set; }
        /// <summary>
        /// Stock is text as well, so an empty string, a negative value or a non-number is all
        /// accepted here.
        /// </summary>
        public string ps_stock { get; set; }
        /// <summary>
        /// The code gives no unit for the weight; it only carries whatever text is assigned.
        /// </summary>
        public string ps_product_weight { get; set; }
        public string ps_days_to_ship { get; set; }
        /// <summary>
        /// This parent SKU reference sits apart from the per-variation SKU fields. Nothing here
        /// requires the two to match or differ.
        /// </summary>
        public string ps_sku_ref_no_parent { get; set; }
        /// <summary>
        /// This field sits between the product-level fields and the variation slots. Nothing in
        /// this type reads it or depends on its value.
        /// </summary>
        public string ps_mass_upload_variation_help { get; set; }
        /// <summary>
        /// Each variation slot N, from 1 to 20, has five properties named
        /// ps_variation_N_ps_variation_ followed by sku, sku_image, name, price or stock. For
        /// example, the third variation's price is ps_variation_3_ps_variation_price. Slots need
        /// not be filled in order, and an unused slot is simply five nulls.
        /// </summary>
        public string ps_variation_1_ps_variation_sku { get; set; }
        /// <summary>
        /// This image belongs to one variation and is separate from the product-level ps_img_N
        /// properties further down.
        /// </summary>
        public string ps_variation_1_ps_variation_sku_image { get; set; }
        public string ps_variation_1_ps_variation_name { get; set; }
        public string ps_variation_1_ps_variation_price { get; set; }
        public string ps_variation_1_ps_variation_stock { get; set; }
        public string ps_variation_2_ps_variation_sku { get; set; }
        public string ps_variation_2_ps_variation_sku_image { get; set; }
        public string ps_variation_2_ps_variation_name { get; set; }
        public string ps_variation_2_ps_variation_price { get; set; }
        public string ps_variation_2_ps_variation_stock { get; set; }
        public string ps_variation_3_ps_variation_sku { get; set; }
        public string ps_variation_3_ps_variation_sku_image { get; set; }
        public string ps_variation_3_ps_variation_name { get; set; }
        public string ps_variation_3_ps_variation_price { get; set; }
        public string ps_variation_3_ps_variation_stock { get; set; }
        public string ps_variation_4_ps_variation_sku { get; set; }
        public string ps_variation_4_ps_variation_sku_image { get; set; }
        public string ps_variation_4_ps_variation_name { get; set; }
        public string ps_variation_4_ps_variation_price { get; set; }
        public string ps_variation_4_ps_variation_stock { get; set; }
        public string ps_variation_5_ps_variation_sku { get; set; }
        public string ps_variation_5_ps_variation_sku_image { get; set; }
        public string ps_variation_5_ps_variation_name { get; set; }
        public string ps_variation_5_ps_variation_price { get; set; }
        public string ps_variation_5_ps_variation_stock { get; set; }
        public string ps_variation_6_ps_variation_sku { get; set; }
        public string ps_variation_6_ps_variation_sku_image { get; set; }
        public string ps_variation_6_ps_variation_name { get; set; }
        public string ps_variation_6_ps_variation_price { get; set; }
        public string ps_variation_6_ps_variation_stock { get; set; }
        public string ps_variation_7_ps_variation_sku { get; set; }
        public string ps_variation_7_ps_variation_sku_image { get; set; }
        public string ps_variation_7_ps_variation_name { get; set; }
        public string ps_variation_7_ps_variation_price { get; set; }
        public string ps_variation_7_ps_variation_stock { get; set; }
        public string ps_variation_8_ps_variation_sku { get; set; }
        public string ps_variation_8_ps_variation_sku_image { get; set; }
        public string ps_variation_8_ps_variation_name { get; set; }
        public string ps_variation_8_ps_variation_price { get; set; }
        public string ps_variation_8_ps_variation_stock { get; set; }
        public string ps_variation_9_ps_variation_sku { get; set; }
        public string ps_variation_9_ps_variation_sku_image { get; set; }
        public string ps_variation_9_ps_variation_name { get; set; }
        public string ps_variation_9_ps_variation_price { get; set; }
        public string ps_variation_9_ps_variation_stock { get; set; }
        /// <summary>
        /// From slot 10 the index has two digits. Sorting these property names with ordinal
        /// comparison therefore gives slots in the order 10 to 19, then 1, then 20, then 2 to 9.
        /// This is because '0' sorts before '_' and "19" sorts before "2".
        /// </summary>
        public string ps_variation_10_ps_variation_sku { get; set; }
        public string ps_variation_10_ps_variation_sku_image { get; set; }
        public string ps_variation_10_ps_variation_name { get; set; }
        public string ps_variation_10_ps_variation_price { get; set; }
        public string ps_variation_10_ps_variation_stock { get; set; }
        public string ps_variation_11_ps_variation_sku { get; set; }
        public string ps_variation_11_ps_variation_sku_image { get; set; }
        public string ps_variation_11_ps_variation_name { get; set; }
        public string ps_variation_11_ps_variation_price { get; set; }
        public string ps_variation_11_ps_variation_stock { get; set; }
        public string ps_variation_12_ps_variation_sku { get; set; }
        public string ps_variation_12_ps_variation_sku_image { get; set; }
        public string ps_variation_12_ps_variation_name { get; set; }
        public string ps_variation_12_ps_variation_price { get; set; }
        public string ps_variation_12_ps_variation_stock { get; set; }
        public string ps_variation_13_ps_variation_sku { get; set; }
        public string ps_variation_13_ps_variation_sku_image { get; set; }
        public string ps_variation_13_ps_variation_name { get; set; }
        public string ps_variation_13_ps_variation_price { get; set; }
        public string ps_variation_13_ps_variation_stock { get; set; }
        public string ps_variation_14_ps_variation_sku { get; set; }
        public string ps_variation_14_ps_variation_sku_image { get; set; }
        public string ps_variation_14_ps_variation_name { get; set; }
        public string ps_variation_14_ps_variation_price { get; set; }
        public string ps_variation_14_ps_variation_stock { get; set; }
        public string ps_variation_15_ps_variation_sku { get; set; }
        public string ps_variation_15_ps_variation_sku_image { get; set; }
        public string ps_variation_15_ps_variation_name { get; set; }
        public string ps_variation_15_ps_variation_price { get; set; }
        public string ps_variation_15_ps_variation_stock { get; set; }
        public string ps_variation_16_ps_variation_sku { get; set; }
        public string ps_variation_16_ps_variation_sku_image { get; set; }
        public string ps_variation_16_ps_variation_name { get; set; }
        public string ps_variation_16_ps_variation_price { get; set; }
        public string ps_variation_16_ps_variation_stock { get; set; }
        public string ps_variation_17_ps_variation_sku { get; set; }
        public string ps_variation_17_ps_variation_sku_image { get; set; }
        public string ps_variation_17_ps_variation_name { get; set; }
        public string ps_variation_17_ps_variation_price { get; set; }
        public string ps_variation_17_ps_variation_stock { get; set; }
        public string ps_variation_18_ps_variation_sku { get; set; }
        public string ps_variation_18_ps_variation_sku_image { get; set; }
        public string ps_variation_18_ps_variation_name { get; set; }
        public string ps_variation_18_ps_variation_price { get; set; }
        public string ps_variation_18_ps_variation_stock { get; set; }
        public string ps_variation_19_ps_variation_sku { get; set; }
        public string ps_variation_19_ps_variation_sku_image { get; set; }
        public string ps_variation_19_ps_variation_name { get; set; }
        public string ps_variation_19_ps_variation_price { get; set; }
        public string ps_variation_19_ps_variation_stock { get; set; }
        /// <summary>
        /// Slot 20 is the last variation slot. A product with more than twenty variations cannot be
        /// held in one instance of this type.
        /// </summary>
        public string ps_variation_20_ps_variation_sku { get; set; }
        public string ps_variation_20_ps_variation_sku_image { get; set; }
        public string ps_variation_20_ps_variation_name { get; set; }
        public string ps_variation_20_ps_variation_price { get; set; }
        public string ps_variation_20_ps_variation_stock { get; set; }
        /// <summary>
        /// Nine product-level image slots follow, numbered 1 to 9. They are plain strings with no
        /// check on format or on whether earlier slots are filled before later ones.
        /// </summary>
        public string ps_img_1 { get; set; }
        public string ps_img_2 { get; set; }
        public string ps_img_3 { get; set; }
        public string ps_img_4 { get; set; }
        public string ps_img_5 { get; set; }
        public string ps_img_6 { get; set; }
        public string ps_img_7 { get; set; }
        public string ps_img_8 { get; set; }
        /// <summary>
        /// The ninth image is the last slot, so any tenth image has no property to go into.
        /// </summary>
        public string ps_img_9 { get; set; }
    }
}
