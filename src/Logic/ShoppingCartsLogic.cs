/*
 * Manages shopping carts, which are SelectedList rows whose ListType is SelectedList.ShoppingCart,
 * and their SelectedItem line items. Carts can be created, merged when a customer is attached,
 * priced and discounted. Every cart read goes through FindCart or Carts, so lists of other types
 * are not seen as carts. Pricing is done by the private Read and Price helpers: Price gets product
 * prices from ProductsLogic in one batch, Read sums the lines, and GetShoppingCartWithPromocode
 * may then apply a discount to that subtotal.
 */
namespace Telravex.Acs.Services.Logics
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto.ShoppingCarts;
    using Telravex.Acs.Services.Logic;
    using Telravex.Acs.Services.Messages.Promotions;
    using Telravex.Acs.Services.Messages.ShoppingCarts;
    using Telravex.Exceptions;

    public static class ShoppingCartsLogic
    {
        public static long CreateShoppingCart(long? affiliateId, long? customerId, long shopId, string sessionGuid)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // An affiliate is optional, but if one is given it must be active and belong to
                // the same shop.
                if (affiliateId != null && !db.Affiliates.Any(a => a.AffiliateId == affiliateId && a.ShopId == shopId && a.IsActive))
                {
                    throw new RecordNotFoundException<Dto.Affiliates.Affiliate>();
                }
                var cart = new SelectedList { ShopId = shopId, AffiliateId = affiliateId, CustomerId = customerId, SessionId = sessionGuid, ListType = SelectedList.ShoppingCart, DateCreated = DateTime.UtcNow };
                db.SelectedLists.Add(cart);
                db.SubmitChanges();
                // The id is assigned by the save and is the cart id callers use from then on.
                return cart.SelectedListId;
            }
        }

        public static long SetCustomerOnShoppingCart(long customerId, long shoppingCartId, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var cart = FindCart(db, shoppingCartId, shopId);
                // A cart that already belongs to another customer is refused. Assigning the same
                // customer again is allowed.
                if (cart.CustomerId != null && cart.CustomerId != customerId)
                {
                    throw new ShoppingCartAlreadyAssignedToCustomerException(cart.SelectedListId);
                }
                // Looks for the customer's newest other cart in this shop. If one exists, this
                // cart is merged into it instead of being kept.
                var customersCart = Carts(db).Where(l => l.ShopId == shopId && l.CustomerId == customerId && l.SelectedListId != shoppingCartId)
                    .OrderByDescending(l => l.SelectedListId).FirstOrDefault();
                if (customersCart == null)
                {
                    cart.CustomerId = customerId;
                    db.SubmitChanges();
                    return cart.SelectedListId;
                }
                // ExecuteUpdate and ExecuteDelete run in the database right away, not at
                // SubmitChanges. The items are moved to the surviving cart and the affiliate links
                // deleted before the emptied cart is removed.
                db.SelectedItems.Where(i => i.SelectedListId == shoppingCartId).ExecuteUpdate(s => s.SetProperty(i => i.SelectedListId, customersCart.SelectedListId));
                db.SelectedListAffiliates.Where(a => a.SelectedListId == shoppingCartId).ExecuteDelete();
                db.SelectedLists.Remove(cart);
                db.SubmitChanges();
                // After a merge the caller gets the surviving cart's id, not the one passed in.
                return customersCart.SelectedListId;
            }
        }

        public static GetShoppingCartFromIdResponse GetShoppingCart(long shoppingCartId, long shopId, string currencyCode, string locale)
        {
            return GetShoppingCartWithPromocode(shoppingCartId, shopId, currencyCode, locale, null, null);
        }

        public static GetShoppingCartFromIdResponse GetShoppingCartWithPromocode(long shoppingCartId, long shopId, string currencyCode, string locale, AppliedPromotion promotion, long? customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // FindCart throws if the cart is not in this shop, so the discount is only looked
                // up for a cart that exists.
                var cart = Read(db, FindCart(db, shoppingCartId, shopId), currencyCode, locale);
                var code = promotion == null ? null : promotion.Code;
                var now = DateTime.UtcNow;
                // The code must match an active discount of the shop that is inside its optional
                // date window. A discount tied to a customer only applies when the same customerId
                // is passed. An empty or missing code skips the lookup.
                var discount = string.IsNullOrEmpty(code) ? null : db.Discounts.FirstOrDefault(d => d.ShopId == shopId && d.Code == code && d.IsActive
                    && (d.StartDate == null || d.StartDate <= now) && (d.EndDate == null || d.EndDate >= now) && (d.CustomerId == null || d.CustomerId == customerId));
                if (discount != null)
                {
                    // A percentage discount is taken from the subtotal and rounded to 2 places:
                    // subtotal 80.00 at 15 gives 12.00. A fixed discount uses its price in the
                    // requested currency if one exists, otherwise the base Amount.
                    var amount = discount.IsPercentage ? Math.Round(cart.SubTotal * discount.Amount / 100, 2)
                        : db.DiscountPrices.Where(p => p.DiscountId == discount.DiscountId && db.Currencies.Any(c => c.Id == p.CurrencyId && c.Code == currencyCode))
                            .Select(p => (decimal?)p.Amount).FirstOrDefault() ?? discount.Amount;
                    cart.DiscountId = discount.DiscountId;
                    // The discount is capped at the subtotal, so a fixed 25 on a subtotal of 20
                    // gives a discount of 20 and a total of 0.
                    cart.DiscountTotal = Math.Min(amount, cart.SubTotal);
                    cart.Total = cart.SubTotal - cart.DiscountTotal;
                }
                return new GetShoppingCartFromIdResponse { ShoppingCart = cart };
            }
        }

        public static GetShoppingCartFromIdResponse GetShoppingCartAdminCheckout(long shoppingCartId, long shopId, string currencyCode, string promocode, long? customerId, string locale)
        {
            // Always passes a promotion object, so a null or empty promocode is treated as no
            // discount.
            return GetShoppingCartWithPromocode(shoppingCartId, shopId, currencyCode, locale, new AppliedPromotion { Code = promocode }, customerId);
        }

        public static ShoppingCartInfo GetShoppingCartFromCustomerId(long customerId, string currencyCode, string locale)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Searches carts in every shop and takes the one with the highest id. Returns null
                // when the customer has none.
                var cart = Carts(db).Where(l => l.CustomerId == customerId).OrderByDescending(l => l.SelectedListId).FirstOrDefault();
                return cart == null ? null : Read(db, cart, currencyCode, locale);
            }
        }

        public static long GetShoppingCartIdFromCustomerId(long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Same choice of the newest cart as above, but a missing cart throws instead of
                // returning null.
                return Carts(db).Where(l => l.CustomerId == customerId).OrderByDescending(l => l.SelectedListId).Select(l => (long?)l.SelectedListId).FirstOrDefault()
                    ?? throw new RecordNotFoundException<ShoppingCartInfo>();
            }
        }

        public static List<LineItem> GetShoppingCartLineItems(long shoppingCartId, long shopId, string currencyCode, string locale)
        {
            return GetShoppingCart(shoppingCartId, shopId, currencyCode, locale).ShoppingCart.LineItems;
        }

        public static List<LineItem> GetLineItems(List<long> lineItemIds, string currencyCode, string language)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var items = (from i in db.SelectedItems
                             join l in db.SelectedLists on i.SelectedListId equals l.SelectedListId
                             where lineItemIds.Contains(i.SelectedItemId)
                             select new { Item = i, l.ShopId }).ToList();
                // Items are grouped by the shop of their list and priced per shop, without
                // customer-specific pricing. Ids that are not found are skipped, and results
                // follow shop grouping, not the input order.
                return items.GroupBy(i => i.ShopId).SelectMany(g => Price(g.Select(i => i.Item).ToList(), g.Key, currencyCode, language)).ToList();
            }
        }

        public static int GetLineItemsCount(long shoppingCartId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The id must be a shopping cart in any shop. The count is of item rows, not the
                // sum of quantities.
                var cart = Carts(db).FirstOrDefault(l => l.SelectedListId == shoppingCartId) ?? throw new RecordNotFoundException<ShoppingCartInfo>();
                return db.SelectedItems.Count(i => i.SelectedListId == cart.SelectedListId);
            }
        }

        public static void AssociateLineItems(long lineItemId, List<long> associatedLineItems)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var item = db.SelectedItems.Find(lineItemId) ?? throw new RecordNotFoundException<LineItem>();
                // Only items in the same list as lineItemId become its children, and the item
                // itself is excluded. Other ids are ignored. ExecuteUpdate writes immediately, so
                // no SubmitChanges is needed.
                db.SelectedItems.Where(i => i.SelectedListId == item.SelectedListId && i.SelectedItemId != lineItemId && associatedLineItems.Contains(i.SelectedItemId))
                    .ExecuteUpdate(s => s.SetProperty(i => i.ParentSelectedItemId, lineItemId));
            }
        }

        public static void CreateRecurringLineItem(long selectedItemId, long recurringProfileId, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The item is updated only when it holds the given product. Otherwise it is
                // treated as not found.
                var item = db.SelectedItems.FirstOrDefault(i => i.SelectedItemId == selectedItemId && i.ProductId == productId) ?? throw new RecordNotFoundException<LineItem>();
                item.RecurringProfileId = recurringProfileId;
                db.SubmitChanges();
            }
        }

        public static void AssociateAffiliates(List<string> affiliateCodes, long selectedListId, long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Called only to validate the cart; throws if it is not in the shop.
                FindCart(db, selectedListId, shopId);
                // Unknown or inactive codes are ignored, and links already present for this cart
                // are skipped, so repeated calls add no duplicates.
                var ids = db.Affiliates.Where(a => a.ShopId == shopId && a.IsActive && affiliateCodes.Contains(a.Code)).Select(a => a.AffiliateId)
                    .Where(id => !db.SelectedListAffiliates.Any(x => x.SelectedListId == selectedListId && x.AffiliateId == id)).ToList();
                db.SelectedListAffiliates.AddRange(ids.Select(id => new SelectedListAffiliate { SelectedListId = selectedListId, AffiliateId = id }));
                db.SubmitChanges();
            }
        }

        private static IQueryable<SelectedList> Carts(TelravexCommerceServerDataContext db)
        {
            // Base query for every cart lookup in this class. It limits SelectedLists to the
            // shopping-cart list type.
            return db.SelectedLists.Where(l => l.ListType == SelectedList.ShoppingCart);
        }

        private static SelectedList FindCart(TelravexCommerceServerDataContext db, long shoppingCartId, long shopId)
        {
            return Carts(db).FirstOrDefault(l => l.SelectedListId == shoppingCartId && l.ShopId == shopId)
                ?? throw new RecordNotFoundException<ShoppingCartInfo>("Shopping Cart not found.");
        }

        private static ShoppingCartInfo Read(TelravexCommerceServerDataContext db, SelectedList cart, string currencyCode, string locale)
        {
            // Lines are ordered by item id. The cart's customer is passed so customer-specific
            // product prices apply.
            var lines = Price(db.SelectedItems.Where(i => i.SelectedListId == cart.SelectedListId).OrderBy(i => i.SelectedItemId).ToList(), cart.ShopId, currencyCode, locale, cart.CustomerId);
            var subTotal = lines.Sum(l => l.Total);
            return new ShoppingCartInfo
            {
                ShoppingCartId = cart.SelectedListId,
                ShopId = cart.ShopId,
                CustomerId = cart.CustomerId,
                AffiliateId = cart.AffiliateId,
                CurrencyCode = currencyCode,
                LineItems = lines,
                SubTotal = subTotal,
                Total = subTotal
            };
        }

        private static List<LineItem> Price(List<SelectedItem> items, long shopId, string currencyCode, string locale, long? customerId = null)
        {
            // Loads each distinct product once and keys it by id for the per-item lookups below.
            var products = ProductsLogic.GetProductsComparison(items.Select(i => i.ProductId).Distinct().ToList(), locale, currencyCode, shopId, customerId).ToDictionary(p => p.Id);
            return items.Select(i =>
            {
                products.TryGetValue(i.ProductId, out var product);
                // Uses the sale price, then the list price, then 0. A product that is not returned
                // also gets 0 and a null name. For example, a null SalePrice, a Price of 9.50 and
                // a quantity of 3 give a UnitPrice of 9.50 and a Total of 28.50.
                var price = product == null ? 0 : product.SalePrice ?? product.Price ?? 0;
                return new LineItem
                {
                    LineItemId = i.SelectedItemId,
                    ParentLineItemId = i.ParentSelectedItemId,
                    ProductId = i.ProductId,
                    ProductVariationId = i.ProductVariationId,
                    RecurringProfileId = i.RecurringProfileId,
                    Name = product == null ? null : product.Name,
                    Quantity = i.Quantity,
                    UnitPrice = price,
                    Total = price * i.Quantity
                };
            }).ToList();
        }
    }
}
