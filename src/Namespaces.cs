/*
 * Collects the URN strings that identify the entity services contract and one DTO group per
 * service area, each built by adding a segment to the same base.
 */
namespace Telravex.Acs.EntityServices
{
  /// <summary>
  /// Members are const, so each string is copied into every assembly compiled against it; a changed
  /// value reaches such an assembly only after it is rebuilt.
  /// </summary>
  public class Namespaces
  {
    public const string EntityServices = @"urn:telravex.com/ACS/EntityServices/20090918";
    /// <summary>
    /// Every value below extends this DTO base with one more path segment.
    /// </summary>
    public const string EntityServicesDto = @"urn:telravex.com/ACS/EntityServices/20090918/Dto";
    
    public const string EntityServicesDtoAffiliates = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/Affiliates";
    
    public const string EntityServicesDtoContacts = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/Contacts";

    public const string EntityServicesDtoCurrency = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/Currency";

    /// <summary>
    /// Some segments name a service, such as DepartmentService, while others use a plain plural;
    /// what counts is the string value, not the constant's name.
    /// </summary>
    public const string EntityServicesDtoDepartments = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/DepartmentService";

    public const string EntityServicesDtoDiscounts = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/DiscountService";

    public const string EntityServicesDtoOrders = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/OrderService";

    public const string EntityServicesDtoGiftRegistries = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/GiftRegistries";

    public const string EntityServicesDtoProducts = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/Products";

    public const string EntityServicesDtoProductVariationPrices = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/ProductVariationPrices";

    public const string EntityServicesDtoProductVariations = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/ProductVariations";    
   
    public const string EntityServicesDtoPromotions = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/PromotionService";

    public const string EntityServicesDtoShoppingCarts = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/ShoppingCarts";

    public const string EntityServicesDtoUsers = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/UserService";

    public const string EntityServicesDtoShippingMethods = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/ShippingMethodService";

    public const string EntityServicesDtoCarriers = @"urn:telravex.com/ACS/EntityServices/20090918/Dto/CarrierService";
  }
}
