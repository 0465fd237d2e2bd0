/*
 * Handles products from end to end. It writes a product with its prices, translations and
 * departments, deletes it along with every dependent row, and manages relations, groups, images,
 * inventories and digital downloads. Every listing goes through the private Read, which takes a
 * filter built per call, restricts it to the shop, and projects a name and prices for the
 * requested language and currency. Read then counts the rows, sorts by an optional rank, then by
 * the requested ordering, then by Id, and cuts out one page. Search wraps Read for request objects
 * after checking the language, and Single wraps it for one product. Each public method opens its
 * own data context, and helpers such as GetImages open further ones.
 */
namespace Telravex.Acs.Services.Logic
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto;
    using Telravex.Acs.Services.Messages.Products;
    using Telravex.Exceptions;
    using ProductsDto = Telravex.Acs.Dto.Products;

    public static class ProductsLogic
    {
        public static CreateProductResponse Create(CreateProductRequest request)
        {
            // Insert places 0 in ProductId for an ordinary create. CreateProductWithId passes the
            // caller's key instead.
            return new CreateProductResponse { ProductId = Insert(request.Product, 0) };
        }

        public static CreateProductResponse CreateProductWithId(CreateProductWithIdRequest request)
        {
            return new CreateProductResponse { ProductId = Insert(request.Product, request.ProductId) };
        }

        public static UpdateProductResponse Update(UpdateProductRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Write never changes the shop or DateCreated, so an update keeps both.
                Write(db, db.Products.Find(request.Product.Id) ?? throw new ProductNotFoundException(), request.Product);
                return new UpdateProductResponse();
            }
        }

        public static void Delete(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var product = db.Products.Find(productId) ?? throw new ProductNotFoundException();
                // Each ExecuteDelete runs in the database immediately, so every dependent row is
                // gone before SubmitChanges removes the product. Relations and groups are removed
                // whichever side the product is on.
                db.ProductTranslations.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductPrices.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductDepartments.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductImages.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductInventories.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductDigitalDownloads.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductRelations.Where(x => x.ProductId == productId || x.RelatedProductId == productId).ExecuteDelete();
                db.ProductGroups.Where(x => x.ProductId == productId || x.ChildProductId == productId).ExecuteDelete();
                // variationIds is a deferred subquery, not a list. It must be used by the
                // translation and price deletes before the variations themselves are deleted
                // below; otherwise it would match nothing.
                var variationIds = db.ProductVariations.Where(x => x.ProductId == productId).Select(x => x.ProductVariationId);
                db.ProductVariationTranslations.Where(x => variationIds.Contains(x.ProductVariationId)).ExecuteDelete();
                db.ProductVariationPrices.Where(x => variationIds.Contains(x.ProductVariationId)).ExecuteDelete();
                db.ProductVariations.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductFieldValues.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductTierPrices.Where(x => x.ProductId == productId).ExecuteDelete();
                db.AffiliatePrices.Where(x => x.ProductId == productId).ExecuteDelete();
                db.ProductRecurringProfiles.Where(x => x.ProductId == productId).ExecuteDelete();
                db.CustomerGroupProducts.Where(x => x.ProductId == productId).ExecuteDelete();
                db.Products.Remove(product);
                db.SubmitChanges();
            }
        }

        public static void SetRelatedProducts(long productId, List<long> relatedProductIds)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Only adds rows. Stored relations are kept and not compared against, the
                // product's own id is dropped, and duplicate ids collapse. Example: product 4 with
                // ids [4, 7, 7, 9] adds 4→7 and 4→9.
                db.ProductRelations.AddRange(relatedProductIds.Where(id => id != productId).Distinct().Select(id => new ProductRelation { ProductId = productId, RelatedProductId = id }));
                db.SubmitChanges();
            }
        }

        public static void RemoveProductRelation(long productIdA, long productIdB)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A relation may be stored in either direction, so both directions are removed.
                db.ProductRelations.Where(r => (r.ProductId == productIdA && r.RelatedProductId == productIdB) || (r.ProductId == productIdB && r.RelatedProductId == productIdA)).ExecuteDelete();
            }
        }

        public static void SetProductGroup(long productId, List<long> childProductIds)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Like relations, this only adds rows and skips the product's own id and
                // duplicates. Each row points from the parent ProductId to ChildProductId.
                db.ProductGroups.AddRange(childProductIds.Where(id => id != productId).Distinct().Select(id => new ProductGroup { ProductId = productId, ChildProductId = id }));
                db.SubmitChanges();
            }
        }

        public static void RemoveProductFromGroup(long productId, long childProductId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.ProductGroups.Where(g => g.ProductId == productId && g.ChildProductId == childProductId).ExecuteDelete();
            }
        }

        public static ProductsDto.Product GetProduct(long productId, long shopId, string languageLocalization, string currency, long? customerId)
        {
            // Includes inactive products; GetActiveProduct passes activeOnly to exclude them. Both
            // throw when the product is missing from the shop.
            return Single(productId, false, new SearchParameters { ShopId = shopId, LanguageLocalization = languageLocalization, CurrencyCode = currency, CustomerId = customerId });
        }

        public static ProductsDto.Product GetActiveProduct(long productId, long shopId, string languageLocalization, string currency, long? customerId)
        {
            return Single(productId, true, new SearchParameters { ShopId = shopId, LanguageLocalization = languageLocalization, CurrencyCode = currency, CustomerId = customerId });
        }

        public static GetProductWithDetailsResponse GetProductWithDetails(GetProductWithDetailsRequest request)
        {
            // Loaded through GetProduct, so inactive products are included and a missing product
            // throws. The details come from a second context, and images and downloads come from
            // helpers that open their own.
            var product = GetProduct(request.ProductId, request.ShopId, request.LanguageLocalization, request.Currency, request.CustomerId);
            using (var db = new TelravexCommerceServerDataContext())
            {
                product.Translations = db.ProductTranslations.Where(t => t.ProductId == product.Id)
                    .Select(t => new ProductsDto.ProductTranslation { LanguageLocalization = t.LanguageLocalization, Name = t.Name, Description = t.Description }).ToList();
                // The join to currencies reports each price by currency code rather than id.
                product.Prices = (from p in db.ProductPrices
                                  join c in db.Currencies on p.CurrencyId equals c.Id
                                  where p.ProductId == product.Id
                                  select new ProductsDto.ProductPrice { CurrencyCode = c.Code, Price = p.Price, SalePrice = p.SalePrice }).ToList();
                product.Departments = db.ProductDepartments.Where(d => d.ProductId == product.Id)
                    .Select(d => new ProductsDto.ProductDepartment { DepartmentId = d.DepartmentId, IsFeatured = d.IsFeatured }).ToList();
                return new GetProductWithDetailsResponse
                {
                    Product = product,
                    Images = GetImages(product.Id),
                    Inventories = db.ProductInventories.Where(i => i.ProductId == product.Id).ToList(),
                    DigitalDownloads = GetDigitalDownloadsByProduct(product.Id)
                };
            }
        }

        public static List<ProductsDto.Product> GetProducts(SearchParameters searchParameters, ProductOrdering productOrdering, out int totalRows)
        {
            // No filter beyond Read's own shop restriction, so inactive products are included.
            return Read(searchParameters, productOrdering, out totalRows, db => db.Products);
        }

        public static List<ProductsDto.Product> GetActiveProductsByIds(List<long> productIds, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive && productIds.Contains(p.ProductId)));
        }

        public static List<ProductsDto.Product> GetProductsComparison(List<long> productIds, string locale, string currency, long shopId, long? customerId)
        {
            var parameters = new SearchParameters { ShopId = shopId, LanguageLocalization = locale, CurrencyCode = currency, CustomerId = customerId };
            // Read returns products in its own sort order, so the result is re-sorted into the
            // caller's id order. Ids not found, whether inactive or in another shop, are simply
            // absent. Example: ids [7, 3, 9] with 3 inactive gives 7 then 9.
            return GetActiveProductsByIds(productIds, ProductOrdering.Default, parameters, out _).OrderBy(p => productIds.IndexOf(p.Id)).ToList();
        }

        public static List<ProductsDto.Product> GetProductsByDepartment(long departmentId, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            // Only the department itself, and only if it is not hidden. A hidden department gives
            // no products.
            var departmentIds = VisibleDepartments(departmentId, false);
            return Read(searchParameters, productOrdering, out totalCount, db => InDepartments(db, db.Products.Where(p => p.IsActive), departmentIds));
        }

        public static List<ProductsDto.Product> GetProductsByDepartmentAdmin(long departmentId, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            // Admin view: the exact department, hidden or not, with inactive products included.
            var departmentIds = new List<long> { departmentId };
            return Read(searchParameters, productOrdering, out totalCount, db => InDepartments(db, db.Products, departmentIds));
        }

        public static List<ProductsDto.Product> GetProductsByDepartmentAll(long departmentId, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            // Passing true adds every visible descendant department reached through visible
            // parents.
            var departmentIds = VisibleDepartments(departmentId, true);
            return Read(searchParameters, productOrdering, out totalCount, db => InDepartments(db, db.Products.Where(p => p.IsActive), departmentIds));
        }

        public static List<ProductsDto.Product> GetProductsDepartmentFeatured(long departmentId, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            var departmentIds = VisibleDepartments(departmentId, false);
            // Only products whose link to one of these departments is marked featured.
            return Read(searchParameters, productOrdering, out totalCount, db => InDepartments(db, db.Products.Where(p => p.IsActive), departmentIds, true));
        }

        public static List<ProductsDto.Product> GetProductsByManufacturer(long manufacturerId, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            // An inactive manufacturer yields no products, even if its products are active.
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive && p.ManufacturerId == manufacturerId
                && db.Manufacturers.Any(m => m.ManufacturerId == manufacturerId && m.IsActive)));
        }

        public static List<ProductsDto.Product> GetProductsByModelNo(long manufacturerId, ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            // A null model number yields no products. A manufacturerId of 0 matches any
            // manufacturer.
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive && searchParameters.ModelNumber != null && p.ModelNumber == searchParameters.ModelNumber
                && (manufacturerId == 0 || p.ManufacturerId == manufacturerId)));
        }

        public static GetProductsByTypeNameResponse GetProductsByTypeName(GetProductsByTypeNameRequest request)
        {
            // The type is matched by name within the request's shop.
            return Search<GetProductsByTypeNameResponse>(request, db => db.Products.Where(p => p.IsActive
                && db.ProductTypes.Any(t => t.ProductTypeId == p.ProductTypeId && t.ShopId == request.ShopId && t.Name == request.TypeName)));
        }

        public static List<ProductsDto.Product> GetProductsHomeFeatured(ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive && p.IsFeatured));
        }

        public static List<ProductsDto.Product> GetProductsNew(ProductOrdering productOrdering, SearchParameters searchParameters, out int totalCount)
        {
            // Default is replaced by Newest, so this list runs newest first unless the caller asks
            // for another ordering.
            var ordering = productOrdering == ProductOrdering.Default ? ProductOrdering.Newest : productOrdering;
            return Read(searchParameters, ordering, out totalCount, db => db.Products.Where(p => p.IsActive));
        }

        public static List<ProductsDto.Product> GetProductsOnSale(SearchParameters searchParameters, ProductOrdering productOrdering, out int totalCount)
        {
            // Only products with a sale price in the requested currency qualify. A sale price in
            // another currency does not count.
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive && db.ProductPrices.Any(x => x.ProductId == p.ProductId && x.SalePrice != null
                && db.Currencies.Any(c => c.Id == x.CurrencyId && c.Code == searchParameters.CurrencyCode))));
        }

        public static List<ProductsDto.Product> GetProductsTopSelling(SearchParameters searchParameters, ProductOrdering productOrdering, out int totalCount)
        {
            // Only products that have been ordered qualify. The rank is the total quantity sold
            // across all order lines, highest first, and the requested ordering breaks ties.
            return Read(searchParameters, productOrdering, out totalCount,
                db => db.Products.Where(p => p.IsActive && db.OrderDetails.Any(d => d.ProductId == p.ProductId)),
                db => r => db.OrderDetails.Where(d => d.ProductId == r.Id).Sum(d => d.Quantity));
        }

        public static List<ProductsDto.Product> GetProductsAlsoBought(SearchParameters searchParameters, long productId, ProductOrdering productOrdering, out int totalCount)
        {
            // Candidates are other active products that appear in an order together with
            // productId. The rank counts the candidate's order lines within those orders. Example:
            // if 5 shares two orders with productId and 8 shares one, then 5 comes before 8.
            return Read(searchParameters, productOrdering, out totalCount,
                db => db.Products.Where(p => p.IsActive && p.ProductId != productId
                    && db.OrderDetails.Any(d => d.ProductId == p.ProductId && db.OrderDetails.Any(x => x.OrderId == d.OrderId && x.ProductId == productId))),
                db => r => db.OrderDetails.Count(d => d.ProductId == r.Id && db.OrderDetails.Any(x => x.OrderId == d.OrderId && x.ProductId == productId)));
        }

        public static List<ProductsDto.Product> GetProductsPurchasedInDateRange(SearchParameters searchParameters, DateTime dateStart, DateTime dateEnd, ProductOrdering ordering, out int totalCount)
        {
            // Both date bounds are inclusive. Inactive products are included.
            return Read(searchParameters, ordering, out totalCount, db => db.Products.Where(p => db.OrderDetails.Any(d => d.ProductId == p.ProductId
                && db.Orders.Any(o => o.OrderId == d.OrderId && o.DateCreated >= dateStart && o.DateCreated <= dateEnd))));
        }

        public static List<ProductsDto.Product> GetRelatedProducts(SearchParameters searchParameters, long productId, ProductOrdering productOrdering, out int totalCount)
        {
            // Matches the relation in either direction, as it may be stored either way.
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive && db.ProductRelations.Any(r =>
                (r.ProductId == productId && r.RelatedProductId == p.ProductId) || (r.RelatedProductId == productId && r.ProductId == p.ProductId))));
        }

        public static List<ProductsDto.Product> GetProductsGroupByProductId(SearchParameters searchParameters, long productId, ProductOrdering productOrdering, out int totalCount)
        {
            // Only the children of productId; the parent itself is not listed.
            return Read(searchParameters, productOrdering, out totalCount, db => db.Products.Where(p => p.IsActive
                && db.ProductGroups.Any(g => g.ProductId == productId && g.ChildProductId == p.ProductId)));
        }

        public static ProductsResponse SearchProducts(SearchProductsRequest request)
        {
            // Unlike the other searches, this one applies no active filter.
            return Search<ProductsResponse>(request, db => Matching(db, request.SearchTerm, request.LanguageLocalization));
        }

        public static List<ProductsDto.Product> SearchActiveProducts(string searchTerm, ProductOrdering productOrdering, OrderDirection? callForPricingOrderDirection, SearchParameters searchParameters, out int totalCount)
        {
            // Rank: a null direction means no rank. Descending gives call-for-pricing products
            // rank 1, and since ranks sort descending they come first. Any other value gives them
            // rank 0, so they come last.
            CheckLanguage(searchParameters.LanguageLocalization);
            return Read(searchParameters, productOrdering, out totalCount,
                db => Matching(db, searchTerm, searchParameters.LanguageLocalization).Where(p => p.IsActive),
                callForPricingOrderDirection == null ? null
                    : callForPricingOrderDirection == OrderDirection.Descending ? db => r => r.IsCallForPricing ? 1 : 0 : db => r => r.IsCallForPricing ? 0 : 1);
        }

        public static ProductsResponse SearchProductsByDepartment(SearchProductsByDepartmentRequest request)
        {
            var departmentIds = new List<long> { request.DepartmentId };
            // A single department is used, without descendants, and hidden departments are not
            // excluded here.
            return Search<ProductsResponse>(request, db => InDepartments(db, Matching(db, request.SearchTerm, request.LanguageLocalization).Where(p => p.IsActive), departmentIds));
        }

        public static ProductsResponse SearchProductsByManufacturer(SearchProductsByManufacturerRequest request)
        {
            return Search<ProductsResponse>(request, db => Matching(db, request.SearchTerm, request.LanguageLocalization)
                .Where(p => p.IsActive && p.ManufacturerId == request.ManufacturerId));
        }

        public static ProductsResponse SearchProductsByDepartmentAndManufacturer(SearchProductsByDepartmentAndManufacturerRequest request)
        {
            var departmentIds = new List<long> { request.DepartmentId };
            return Search<ProductsResponse>(request, db => InDepartments(db, Matching(db, request.SearchTerm, request.LanguageLocalization)
                .Where(p => p.IsActive && p.ManufacturerId == request.ManufacturerId), departmentIds));
        }

        public static GetActiveProductsBySearchResponse GetActiveProductsBySearch(GetActiveProductsBySearchRequest request)
        {
            return Search<GetActiveProductsBySearchResponse>(request, db => Matching(db, request.SearchTerm, request.LanguageLocalization).Where(p => p.IsActive));
        }

        public static void SetProductImage(ProductImage image, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                RequireProduct(db, productId);
                // Upserts by URL. An existing image with the same URL gets the new alt text and
                // sort order. Otherwise the passed object itself is inserted, with its id reset to
                // 0 and its product set, so the caller's instance is changed.
                var existing = db.ProductImages.FirstOrDefault(i => i.ProductId == productId && i.Url == image.Url);
                if (existing == null)
                {
                    image.ProductImageId = 0;
                    image.ProductId = productId;
                    db.ProductImages.Add(image);
                }
                else
                {
                    existing.AltText = image.AltText;
                    existing.SortOrder = image.SortOrder;
                }
                db.SubmitChanges();
            }
        }

        public static void SetProductImages(List<ProductImage> images, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                RequireProduct(db, productId);
                // Replaces the whole set. Incoming ids are ignored, and new rows are built from
                // the URL, alt text and sort order.
                db.ProductImages.RemoveRange(db.ProductImages.Where(i => i.ProductId == productId));
                db.ProductImages.AddRange(images.Select(i => new ProductImage { ProductId = productId, Url = i.Url, AltText = i.AltText, SortOrder = i.SortOrder }));
                db.SubmitChanges();
            }
        }

        public static void RemoveProductImage(string url, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // No product check is made. An unknown product or URL deletes nothing and throws
                // nothing.
                db.ProductImages.Where(i => i.ProductId == productId && i.Url == url).ExecuteDelete();
            }
        }

        public static List<ProductImage> GetImages(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Ties in SortOrder are broken by id so the order is stable.
                return db.ProductImages.Where(i => i.ProductId == productId).OrderBy(i => i.SortOrder).ThenBy(i => i.ProductImageId).ToList();
            }
        }

        public static GetInventoriesResponse GetInventories(GetInventoriesRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                RequireProduct(db, request.ProductId);
                return new GetInventoriesResponse { Inventories = db.ProductInventories.Where(i => i.ProductId == request.ProductId).ToList() };
            }
        }

        public static void UpdateInventory(long productId, ProductInventory inventory)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                RequireProduct(db, productId);
                // A row matches by id or by location. So an unknown id with an existing location
                // updates that location's row, and when several rows match, FirstOrDefault picks
                // one of them.
                var existing = db.ProductInventories.FirstOrDefault(i => i.ProductId == productId
                    && (i.ProductInventoryId == inventory.ProductInventoryId || i.Location == inventory.Location));
                if (existing == null)
                {
                    // On insert, the passed object is reset and tied to the product, so the
                    // caller's instance is changed.
                    inventory.ProductInventoryId = 0;
                    inventory.ProductId = productId;
                    db.ProductInventories.Add(inventory);
                }
                else
                {
                    existing.Location = inventory.Location;
                    existing.Quantity = inventory.Quantity;
                }
                db.SubmitChanges();
            }
        }

        public static UpdateInventoriesResponse UpdateInventories(UpdateInventoriesRequest request)
        {
            // Each inventory is saved in its own context. If a later item throws, the earlier ones
            // stay saved.
            foreach (var inventory in request.Inventories)
            {
                UpdateInventory(request.ProductId, inventory);
            }
            return new UpdateInventoriesResponse();
        }

        public static void CreateDigitalDownload(ProductDigitalDownload download, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                RequireProduct(db, productId);
                // The caller's object gets id 0 and this product before it is added.
                download.ProductDigitalDownloadId = 0;
                download.ProductId = productId;
                db.ProductDigitalDownloads.Add(download);
                db.SubmitChanges();
            }
        }

        public static void UpdateDigitalDownload(ProductDigitalDownload download, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The download must belong to productId; otherwise it is reported as not found.
                var existing = db.ProductDigitalDownloads.FirstOrDefault(d => d.ProductDigitalDownloadId == download.ProductDigitalDownloadId && d.ProductId == productId)
                    ?? throw new RecordNotFoundException<ProductDigitalDownload>();
                existing.Name = download.Name;
                existing.Url = download.Url;
                existing.MaxDownloads = download.MaxDownloads;
                existing.DaysAvailable = download.DaysAvailable;
                db.SubmitChanges();
            }
        }

        public static List<ProductDigitalDownload> GetDigitalDownloadsByProduct(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return db.ProductDigitalDownloads.Where(d => d.ProductId == productId).ToList();
            }
        }

        private static long Insert(ProductsDto.Product dto, long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // DateCreated is set only here, in UTC. Write never changes it.
                var product = new Product { ProductId = productId, ShopId = dto.ShopId, DateCreated = DateTime.UtcNow };
                db.Products.Add(product);
                Write(db, product, dto);
                return product.ProductId;
            }
        }

        private static void Write(TelravexCommerceServerDataContext db, Product product, ProductsDto.Product dto)
        {
            // Prices are checked first: ToList resolves every currency code within the product's
            // shop now. An unknown code, or a translation whose locale does not exist, therefore
            // throws before any product field is set.
            var prices = dto.Prices?.Select(p => new ProductPrice
            {
                CurrencyId = db.Currencies.Where(c => c.Code == p.CurrencyCode && c.ShopId == product.ShopId).Select(c => (long?)c.Id).FirstOrDefault() ?? throw new CurrencyNotFoundException(),
                Price = p.Price,
                SalePrice = p.SalePrice
            }).ToList();
            if (dto.Translations != null && dto.Translations.Any(t => !db.Locales.Any(l => l.Code == t.LanguageLocalization)))
            {
                throw new InvalidLanguageException();
            }
            product.Sku = dto.Sku;
            product.ModelNumber = dto.ModelNumber;
            product.ManufacturerId = dto.ManufacturerId;
            product.ProductTypeId = dto.ProductTypeId;
            product.IsActive = dto.IsActive;
            product.IsFeatured = dto.IsFeatured;
            product.IsCallForPricing = dto.IsCallForPricing;
            // The product is saved before its dependents, so ProductId is read only once the row
            // has been stored.
            db.SubmitChanges();
            // For prices, translations and departments, null leaves the stored rows untouched. Any
            // list replaces them all, and an empty list clears them.
            if (prices != null)
            {
                prices.ForEach(p => p.ProductId = product.ProductId);
                db.ProductPrices.RemoveRange(db.ProductPrices.Where(p => p.ProductId == product.ProductId));
                db.ProductPrices.AddRange(prices);
            }
            if (dto.Translations != null)
            {
                db.ProductTranslations.RemoveRange(db.ProductTranslations.Where(t => t.ProductId == product.ProductId));
                db.ProductTranslations.AddRange(dto.Translations.Select(t => new ProductTranslation { ProductId = product.ProductId, LanguageLocalization = t.LanguageLocalization, Name = t.Name, Description = t.Description }));
            }
            if (dto.Departments != null)
            {
                db.ProductDepartments.RemoveRange(db.ProductDepartments.Where(d => d.ProductId == product.ProductId));
                db.ProductDepartments.AddRange(dto.Departments.Select(d => new ProductDepartment { ProductId = product.ProductId, DepartmentId = d.DepartmentId, IsFeatured = d.IsFeatured }));
            }
            db.SubmitChanges();
        }

        private static void RequireProduct(TelravexCommerceServerDataContext db, long productId)
        {
            if (!db.Products.Any(p => p.ProductId == productId))
            {
                throw new ProductNotFoundException();
            }
        }

        private static void CheckLanguage(string languageLocalization)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // A null or empty language is accepted and means "no language filter".
                if (!string.IsNullOrEmpty(languageLocalization) && !db.Locales.Any(l => l.Code == languageLocalization))
                {
                    throw new InvalidLanguageException();
                }
            }
        }

        /// <summary>
        /// Breadth-first walk. The starting department is included only if it is not hidden. Each
        /// round collects the visible children of the previous round's ids, so a hidden department
        /// cuts off its whole subtree. Checking ids ends the loop even if parents form a cycle.
        /// Example: 1 has children 2 (visible) and 3 (hidden), and 2 has child 4, which gives [1,
        /// 2, 4].
        /// </summary>
        private static List<long> VisibleDepartments(long departmentId, bool withDescendants)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var ids = db.Departments.Where(d => d.DepartmentId == departmentId && !d.IsHidden).Select(d => d.DepartmentId).ToList();
                var level = ids;
                while (withDescendants && level.Count > 0)
                {
                    level = db.Departments.Where(d => !d.IsHidden && d.ParentId != null && level.Contains(d.ParentId.Value) && !ids.Contains(d.DepartmentId))
                        .Select(d => d.DepartmentId).ToList();
                    ids.AddRange(level);
                }
                return ids;
            }
        }

        private static IQueryable<Product> InDepartments(TelravexCommerceServerDataContext db, IQueryable<Product> products, List<long> departmentIds, bool featuredOnly = false)
        {
            // With featuredOnly false, any link to the listed departments qualifies. With true,
            // only links marked IsFeatured qualify.
            return products.Where(p => db.ProductDepartments.Any(d => d.ProductId == p.ProductId && departmentIds.Contains(d.DepartmentId) && (d.IsFeatured || !featuredOnly)));
        }

        private static IQueryable<Product> Matching(TelravexCommerceServerDataContext db, string searchTerm, string languageLocalization)
        {
            // Example: the term "red" becomes "%red%", matching a SKU, model number, name or
            // description that contains it. An empty language searches translations in every
            // language.
            var pattern = "%" + searchTerm + "%";
            var anyLanguage = string.IsNullOrEmpty(languageLocalization);
            return db.Products.Where(p => EF.Functions.Like(p.Sku, pattern) || EF.Functions.Like(p.ModelNumber, pattern)
                || db.ProductTranslations.Any(t => t.ProductId == p.ProductId && (anyLanguage || t.LanguageLocalization == languageLocalization)
                    && (EF.Functions.Like(t.Name, pattern) || EF.Functions.Like(t.Description, pattern))));
        }

        private static T Search<T>(OrderedProductsRequest request, Func<TelravexCommerceServerDataContext, IQueryable<Product>> filter) where T : ProductsResponse, new()
        {
            // The language is validated before any query runs. The parameters carry no CustomerId.
            CheckLanguage(request.LanguageLocalization);
            var parameters = new SearchParameters
            {
                ShopId = request.ShopId,
                LanguageLocalization = request.LanguageLocalization,
                CurrencyCode = request.Currency,
                PageNumber = request.PageNumber,
                RowsPerPage = request.RowsPerPage
            };
            int totalCount;
            var products = Read(parameters, request.ProductOrdering, out totalCount, filter);
            return new T { Products = products, TotalCount = totalCount };
        }

        private static ProductsDto.Product Single(long productId, bool activeOnly, SearchParameters parameters)
        {
            // The id filter leaves at most one row. An empty list means the product is missing,
            // inactive when activeOnly is set, or in another shop.
            return Read(parameters, ProductOrdering.Default, out _, db => db.Products.Where(p => p.ProductId == productId && (p.IsActive || !activeOnly))).FirstOrDefault()
                ?? throw new ProductNotFoundException();
        }

        private static List<ProductsDto.Product> Read(SearchParameters parameters, ProductOrdering ordering, out int totalCount,
            Func<TelravexCommerceServerDataContext, IQueryable<Product>> filter,
            Func<TelravexCommerceServerDataContext, Expression<Func<ProductsDto.Product, int>>> rank = null)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var language = parameters.LanguageLocalization;
                var currency = parameters.CurrencyCode;
                // The shop restriction applies to every filter. Name and Description prefer the
                // requested language and fall back to another translation. Price and SalePrice
                // come from the price row in the requested currency code, and are null when there
                // is none.
                var rows = filter(db).Where(p => p.ShopId == parameters.ShopId).Select(p => new ProductsDto.Product
                {
                    Id = p.ProductId,
                    ShopId = p.ShopId,
                    Sku = p.Sku,
                    ModelNumber = p.ModelNumber,
                    ManufacturerId = p.ManufacturerId,
                    ProductTypeId = p.ProductTypeId,
                    IsActive = p.IsActive,
                    IsFeatured = p.IsFeatured,
                    IsCallForPricing = p.IsCallForPricing,
                    DateCreated = p.DateCreated,
                    Name = db.ProductTranslations.Where(t => t.ProductId == p.ProductId).OrderBy(t => t.LanguageLocalization == language ? 0 : 1).Select(t => t.Name).FirstOrDefault(),
                    Description = db.ProductTranslations.Where(t => t.ProductId == p.ProductId).OrderBy(t => t.LanguageLocalization == language ? 0 : 1).Select(t => t.Description).FirstOrDefault(),
                    Price = db.ProductPrices.Where(x => x.ProductId == p.ProductId && db.Currencies.Any(c => c.Id == x.CurrencyId && c.Code == currency)).Select(x => (decimal?)x.Price).FirstOrDefault(),
                    SalePrice = db.ProductPrices.Where(x => x.ProductId == p.ProductId && db.Currencies.Any(c => c.Id == x.CurrencyId && c.Code == currency)).Select(x => x.SalePrice).FirstOrDefault()
                });
                // Counted before sorting and paging, so this is the total across all pages.
                totalCount = rows.Count();
                // Without a rank, a constant key still gives an ordered query for the ThenBy
                // chain. A rank sorts highest first and takes priority over the requested
                // ordering.
                var sorted = rank == null ? rows.OrderBy(r => 0) : rows.OrderByDescending(rank(db));
                sorted = ordering switch
                {
                    ProductOrdering.NameDescending => sorted.ThenByDescending(r => r.Name),
                    ProductOrdering.Price => sorted.ThenBy(r => (double?)r.Price),
                    ProductOrdering.PriceDescending => sorted.ThenByDescending(r => (double?)r.Price),
                    ProductOrdering.Newest => sorted.ThenByDescending(r => r.DateCreated),
                    _ => sorted.ThenBy(r => r.Name)
                };
                // RowsPerPage of 0 or less returns every row as one page. PageNumber below 1
                // counts as the first page. Example: page 3 with 20 rows per page skips 40 and
                // takes 20.
                var rowsPerPage = parameters.RowsPerPage > 0 ? parameters.RowsPerPage : totalCount;
                // Id is the final tie-break, so rows with equal sort keys keep a stable order
                // across pages.
                return sorted.ThenBy(r => r.Id).Skip(Math.Max(parameters.PageNumber - 1, 0) * rowsPerPage).Take(rowsPerPage).ToList();
            }
        }
    }
}
