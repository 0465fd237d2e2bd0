/*
 * Drives the product service through product create, update and delete with translations and
 * prices. It also covers images, inventories, downloads, relations, groups, paged listings,
 * browsing by department, manufacturer and type, sales-based lists and search. AddShop seeds the
 * currencies and locales a shop needs, and Item builds a product DTO with one en-US name and one
 * USD price. Ask fills the shop, language and currency every paged request shares. Each test uses
 * its own shop id, so listings count only its products. Names joins result names with commas, so
 * each expected string also fixes the order the service returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Products;
using Xunit;
using static Telravex.Acs.Tests.TestDatabase;
using Detail = Telravex.Acs.Services.Messages.Products.ProductsFault.FaultDetail;
using ProductsDto = Telravex.Acs.Dto.Products;

namespace Telravex.Acs.Tests
{
    public class ProductServiceTests
    {
        private readonly ProductService service = new ProductService();

        /// <summary>
        /// Adds USD and EUR currencies for the shop. Locale rows for en-US and de-DE are added only
        /// for codes not already present, so repeated calls from the tests do not duplicate them.
        /// </summary>
        private static void AddShop(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                db.Currencies.AddRange(new[] { "USD", "EUR" }.Select(c => new Currency { ShopId = shopId, Code = c }));
                foreach (var code in new[] { "en-US", "de-DE" }.Where(c => !db.Locales.Any(l => l.Code == c)))
                {
                    db.Locales.Add(new Locale { Code = code, Name = code });
                }
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// Returns a product DTO with Sku "SKU-" plus the name, one en-US translation, one USD
        /// price (10 unless given) and one department link per id. Callers may add translations or
        /// prices before creating it.
        /// </summary>
        private static ProductsDto.Product Item(long shopId, string name, decimal price = 10, bool active = true, params long[] departmentIds)
        {
            return new ProductsDto.Product
            {
                ShopId = shopId, Sku = "SKU-" + name, IsActive = active,
                Translations = new List<ProductsDto.ProductTranslation> { new ProductsDto.ProductTranslation { LanguageLocalization = "en-US", Name = name } },
                Prices = new List<ProductsDto.ProductPrice> { new ProductsDto.ProductPrice { CurrencyCode = "USD", Price = price } },
                Departments = departmentIds.Select(d => new ProductsDto.ProductDepartment { DepartmentId = d }).ToList()
            };
        }

        private long Create(ProductsDto.Product product)
        {
            return service.CreateProduct(new CreateProductRequest { Product = product }).ProductId;
        }

        private static void Fault(Detail detail, Action call)
        {
            Assert.Equal(detail, Assert.Throws<FaultException<ProductsFault>>(call).Detail.Detail);
        }

        private static string Names(ProductsResponse response)
        {
            return string.Join(",", response.Products.Select(p => p.Name));
        }

        /// <summary>
        /// Sets shop, en-US and USD on any paged request and returns the same object, so a request
        /// can be built inline; fields set in its initializer are kept.
        /// </summary>
        private static T Ask<T>(long shopId, T request) where T : PagedProductsRequest
        {
            request.ShopId = shopId;
            request.LanguageLocalization = "en-US";
            request.Currency = "USD";
            return request;
        }

        [Fact]
        public void MaintainsAProductWithTranslationsAndPrices()
        {
            AddShop(500);
            var product = Item(500, "Lamp", 20);
            product.Translations.Add(new ProductsDto.ProductTranslation { LanguageLocalization = "de-DE", Name = "Lampe" });
            product.Prices.Add(new ProductsDto.ProductPrice { CurrencyCode = "EUR", Price = 18, SalePrice = 15 });
            // The generated id is written back to the DTO so later update and delete calls address
            // this product.
            product.Id = Create(product);
            // Reading in de-DE with EUR picks the German name, the EUR price of 18 and the sale
            // price of 15.
            var read = service.GetProduct(new GetProductRequest { ProductId = product.Id, ShopId = 500, LanguageLocalization = "de-DE", Currency = "EUR" }).Product;
            Assert.Equal(("Lampe", 18m, 15m), (read.Name, read.Price.Value, read.SalePrice.Value));

            // The update removes the de-DE translation and renames the en-US one, so the stored
            // product ends with one translation.
            product.Translations.RemoveAt(1);
            product.Translations[0].Name = "Desk lamp";
            service.UpdateProduct(new UpdateProductRequest { Product = product });
            // GBP is not a currency of shop 500, so both create and update fault with
            // CurrencyDoesNotExist.
            product.Prices[0].CurrencyCode = "GBP";
            Fault(Detail.CurrencyDoesNotExist, () => Create(product));
            Fault(Detail.CurrencyDoesNotExist, () => service.UpdateProduct(new UpdateProductRequest { Product = product }));
            product.Prices[0].CurrencyCode = "USD";
            // With the currency restored, an unknown language code makes the update fail with
            // InvalidLanguage; the checks below expect the product as the last successful update
            // left it.
            product.Translations[0].LanguageLocalization = "xx-XX";
            Fault(Detail.InvalidLanguage, () => service.UpdateProduct(new UpdateProductRequest { Product = product }));
            // Asking in de-DE, which no longer has a translation, still yields the en-US name.
            // Prices count 2 because both the USD and EUR prices remain.
            var details = service.GetProductWithDetails(new GetProductWithDetailsRequest { ProductId = product.Id, ShopId = 500, LanguageLocalization = "de-DE", Currency = "USD" });
            Assert.Equal(("Desk lamp", 20m, 1, 2), (details.Product.Name, details.Product.Price.Value, details.Product.Translations.Count, details.Product.Prices.Count));
            // Only one product exists at this point, because the fixed-id product is created
            // afterwards.
            Assert.Equal(1, service.GetProducts(Ask(500, new GetProductsRequest())).TotalCount);

            // CreateProductWithId stores the product under the caller's id and returns that same
            // id.
            Assert.Equal(500999, service.CreateProductWithId(new CreateProductWithIdRequest { ProductId = 500999, Product = Item(500, "Fixed") }).ProductId);
            // A variation referring to the product is added so the check below shows that
            // DeleteProduct also removes the product's variations.
            Add(new ProductVariation { ShopId = 500, ProductId = product.Id, TypeName = "Size" });
            service.DeleteProduct(new DeleteProductRequest { ProductId = product.Id });
            using (var db = new TelravexCommerceServerDataContext())
            {
                Assert.False(db.ProductVariations.Any(v => v.ProductId == product.Id));
            }
            // Deleting or updating an already deleted product faults with NotFound.
            Fault(Detail.NotFound, () => service.DeleteProduct(new DeleteProductRequest { ProductId = product.Id }));
            Fault(Detail.NotFound, () => service.UpdateProduct(new UpdateProductRequest { Product = product }));
            // An empty create request fails validation.
            Assert.Throws<FaultException<ValidationFault>>(() => service.CreateProduct(new CreateProductRequest()));
        }

        [Fact]
        public void KeepsImagesInventoriesAndDownloads()
        {
            AddShop(502);
            var id = Create(Item(502, "Camera"));
            // SetProductImages replaces the whole set, so old.jpg is gone after the second call.
            service.SetProductImages(new SetProductImagesRequest { ProductId = id, Images = new List<ProductImage> { new ProductImage { Url = "old.jpg" } } });
            service.SetProductImages(new SetProductImagesRequest { ProductId = id, Images = new[] { "a.jpg", "b.jpg" }.Select(u => new ProductImage { Url = u, SortOrder = 3 }).ToList() });
            // SetProductImage adds c.jpg and, for the existing a.jpg, changes its sort order from
            // 3 to 1.
            service.SetProductImage(new SetProductImageRequest { ProductId = id, Image = new ProductImage { Url = "c.jpg", SortOrder = 2 } });
            service.SetProductImage(new SetProductImageRequest { ProductId = id, Image = new ProductImage { Url = "a.jpg", SortOrder = 1 } });
            service.RemoveProductImage(new RemoveProductImageRequest { ProductId = id, Url = "b.jpg" });
            // After b.jpg is removed the images come back by sort order: a.jpg at 1, then c.jpg at
            // 2.
            Assert.Equal(new[] { "a.jpg", "c.jpg" }, service.GetProductImages(new GetProductImagesRequest { ProductId = id }).Images.Select(i => i.Url));

            // UpdateInventories overwrites North's earlier quantity of 3 and adds South, both at
            // 7; the test sorts the result because the service's order is not asserted.
            service.UpdateInventory(new UpdateInventoryRequest { ProductId = id, Inventory = new ProductInventory { Location = "North", Quantity = 3 } });
            service.UpdateInventories(new UpdateInventoriesRequest { ProductId = id, Inventories = new[] { "North", "South" }.Select(l => new ProductInventory { Location = l, Quantity = 7 }).ToList() });
            Assert.Equal(new[] { "North7", "South7" }, service.GetInventories(new GetInventoriesRequest { ProductId = id }).Inventories.Select(i => i.Location + i.Quantity).OrderBy(s => s));
            // Asking for the inventories of a product that does not exist faults with NotFound.
            Fault(Detail.NotFound, () => service.GetInventories(new GetInventoriesRequest { ProductId = 502999 }));

            service.CreateProductDigitalDownload(new CreateProductDigitalDownloadRequest { ProductId = id, DigitalDownload = new ProductDigitalDownload { Name = "Manual", Url = "m.pdf" } });
            // The download read back is edited and sent back whole, so the update acts on the
            // stored record.
            var download = Assert.Single(service.GetDigitalDownloadsByProduct(new GetDigitalDownloadsByProductRequest { ProductId = id }).DigitalDownloads);
            download.Url = "manual.pdf";
            service.UpdateProductDigitalDownload(new UpdateProductDigitalDownloadRequest { ProductId = id, DigitalDownload = download });
            // Details requested without language or currency still return one download, 2 images
            // and 2 inventories.
            var details = service.GetProductWithDetails(new GetProductWithDetailsRequest { ProductId = id, ShopId = 502 });
            Assert.Equal(("manual.pdf", 2, 2), (Assert.Single(details.DigitalDownloads).Url, details.Images.Count, details.Inventories.Count));
        }

        [Fact]
        public void RelatesAndGroupsProducts()
        {
            AddShop(503);
            // Products A, B and C are active and D is inactive; ids keeps them in that order.
            var ids = new[] { "A", "B", "C", "D" }.Select(n => Create(Item(503, n, active: n != "D"))).ToArray();
            // SetRelatedProducts replaces the relation list: A is first related to B, C and D,
            // then to B only.
            service.SetRelatedProducts(new SetRelatedProductsRequest { ProductId = ids[0], RelatedProductIds = ids.Skip(1).ToList() });
            service.SetRelatedProducts(new SetRelatedProductsRequest { ProductId = ids[0], RelatedProductIds = ids.Skip(1).Take(1).ToList() });
            // Removing C–A with the ids reversed raises no fault, although the replace above has
            // already dropped that relation.
            service.RemoveProductRelation(new RemoveProductRelationRequest { ProductIdA = ids[2], ProductIdB = ids[0] });
            // A's related list is B with a total of 1, and B's related list holds A, so a relation
            // is visible from both sides.
            var related = service.GetRelatedProducts(Ask(503, new GetRelatedProductsRequest { ProductId = ids[0] }));
            Assert.Equal(("B", 1), (Assert.Single(related.Products).Name, related.TotalCount));
            Assert.Equal("A", Names(service.GetRelatedProducts(Ask(503, new GetRelatedProductsRequest { ProductId = ids[1] }))));

            // AddProductsToGroup adds children without replacing, first B and C, then C again.
            // After B is removed only C is left, and C appears once.
            service.AddProductsToGroup(new SetProductGroupRequest { ProductId = ids[0], ChildProductIds = ids.Skip(1).Take(2).ToList() });
            service.AddProductsToGroup(new SetProductGroupRequest { ProductId = ids[0], ChildProductIds = ids.Skip(2).Take(1).ToList() });
            service.RemoveProductFromGroup(new RemoveProductFromGroupRequest { ProductId = ids[0], ChildProductId = ids[1] });
            Assert.Equal("C", Names(service.GetProductsGroupByProductId(Ask(503, new GetProductsGroupByProductIdRequest { ProductId = ids[0] }))));
        }

        [Fact]
        public void ReadsProductsWithPaging()
        {
            AddShop(504);
            // Created in the order E, C, A, D, B with prices 5, 3, 9, 1 and 7; D is inactive.
            var ids = new[] { ("E", 5m, true), ("C", 3m, true), ("A", 9m, true), ("D", 1m, false), ("B", 7m, true) }.Select(p => Create(Item(504, p.Item1, p.Item2, p.Item3))).ToList();
            // Default ordering is by name, A to E, with inactive D included: page 2 of size 2 is
            // C,D and TotalCount counts all 5.
            var page = service.GetProducts(Ask(504, new GetProductsRequest { PageNumber = 2, RowsPerPage = 2 }));
            Assert.Equal(("C,D", 5), (Names(page), page.TotalCount));
            // By descending price the first three are A at 9, B at 7 and E at 5.
            var byPrice = service.GetProducts(Ask(504, new GetProductsRequest { ProductOrdering = ProductOrdering.PriceDescending, RowsPerPage = 3 }));
            Assert.Equal("A,B,E", Names(byPrice));

            // The active-only read misses inactive D, and reading A under shop 505 misses because
            // the product belongs to shop 504.
            Fault(Detail.NotFound, () => service.GetActiveProduct(new GetProductRequest { ProductId = ids[3], ShopId = 504 }));
            Fault(Detail.NotFound, () => service.GetProduct(new GetProductRequest { ProductId = ids[2], ShopId = 505 }));
            // Of E, C, A and D, the inactive D is dropped and the rest are sorted by name
            // descending.
            var active = service.GetActiveProductsByIds(Ask(504, new GetActiveProductsByIdsRequest { ProductIds = ids.Take(4).ToList(), ProductOrdering = ProductOrdering.NameDescending }));
            Assert.Equal("E,C,A", Names(active));
            // Comparison results follow the order of the requested ids, B then E, with their USD
            // prices.
            var compared = service.GetProductsComparison(new GetProductsComparisonRequest { ShopId = 504, Locale = "en-US", Currency = "USD", ProductIds = new List<long> { ids[4], ids[0] } });
            Assert.Equal(new[] { ("B", 7m), ("E", 5m) }, compared.ComparisonResults.Select(p => (p.Name, p.Price.Value)));
        }

        [Fact]
        public void BrowsesDepartmentsManufacturersAndTypes()
        {
            AddShop(505);
            // Top has two child departments, one of them hidden; Maker is an active manufacturer
            // and Closed is not.
            var top = Add(new Department { ShopId = 505, Name = "Top" }).DepartmentId;
            var child = Add(new Department { ShopId = 505, Name = "Child", ParentId = top }).DepartmentId;
            var hidden = Add(new Department { ShopId = 505, Name = "Hidden", ParentId = top, IsHidden = true }).DepartmentId;
            var maker = Add(new Manufacturer { ShopId = 505, Name = "Maker", IsActive = true }).ManufacturerId;
            var closed = Add(new Manufacturer { ShopId = 505, Name = "Closed" }).ManufacturerId;
            // A is the only product that is featured, featured in Top, on sale at 8, with model
            // M1, type Tool and the active manufacturer, so most single-criterion listings below
            // return just A.
            var a = Item(505, "A", 10, true, top);
            a.Departments[0].IsFeatured = a.IsFeatured = true;
            a.ManufacturerId = maker;
            a.ModelNumber = "M1";
            a.ProductTypeId = Add(new ProductType { ShopId = 505, Name = "Tool" }).ProductTypeId;
            a.Prices[0].SalePrice = 8;
            Create(a);
            // B sits in Child under Closed, C in the hidden child, and D, inactive, directly in
            // Top.
            var b = Item(505, "B", 10, true, child);
            b.ManufacturerId = closed;
            Create(b);
            Create(Item(505, "C", 10, true, hidden));
            Create(Item(505, "D", 10, false, top));

            // The plain department listing shows active products placed directly in Top; the admin
            // variant also shows inactive D.
            Assert.Equal("A", Names(service.GetProductsByDepartment(Ask(505, new GetProductsByDepartmentRequest { DepartmentId = top }))));
            Assert.Equal("A,D", Names(service.GetProductsByDepartmentAdmin(Ask(505, new GetProductsByDepartmentRequest { DepartmentId = top }))));
            // The All variant reaches into child departments, taking B from Child but not C from
            // the hidden one, and still leaves out inactive D.
            Assert.Equal("A,B", Names(service.GetProductsByDepartmentAll(Ask(505, new GetProductsByDepartmentAllRequest { DepartmentId = top }))));
            Assert.Equal("A", Names(service.GetProductsDepartmentFeatured(Ask(505, new GetProductsDepartmentFeaturedRequest { DepartmentId = top }))));
            Assert.Equal("A", Names(service.GetProductsHomeFeatured(Ask(505, new GetProductsHomeFeaturedRequest()))));
            Assert.Equal("A", Names(service.GetProductsByManufacturer(Ask(505, new GetProductsByManufacturerRequest { ManufacturerId = maker }))));
            // B uses Closed, yet the listing is empty, so an inactive manufacturer hides its
            // products.
            Assert.Empty(service.GetProductsByManufacturer(Ask(505, new GetProductsByManufacturerRequest { ManufacturerId = closed })).Products);
            Assert.Equal("A", Names(service.GetProductsModelNo(Ask(505, new GetProductsByManufacturerRequest { ModelNumber = "M1" }))));
            Assert.Equal("A", Names(service.GetProductsByTypeName(Ask(505, new GetProductsByTypeNameRequest { TypeName = "Tool" }))));
            Assert.Equal("A", Names(service.GetProductsOnSale(Ask(505, new GetProductsOnSaleRequest()))));
            // New products come newest first, C,B,A, and inactive D is left out.
            Assert.Equal("C,B,A", Names(service.GetProductsNew(Ask(505, new GetProductsNewRequest()))));
        }

        [Fact]
        public void BrowsesBySales()
        {
            AddShop(506);
            var ids = new[] { "A", "B", "C", "D" }.Select(n => Create(Item(506, n))).ToArray();
            // Three orders, one dated 2020 and two dated 2021.
            var orders = new[] { 2020, 2021, 2021 }.Select(y => Add(new Order { ShopId = 506, DateCreated = new DateTime(y, 1, 2) }).OrderId).ToArray();
            // Each tuple is (order index, product index, quantity), giving totals of A 3, B 5, C 4
            // and D none.
            foreach (var (order, product, quantity) in new[] { (0, 0, 1), (0, 1, 5), (1, 0, 1), (1, 2, 3), (2, 0, 1), (2, 2, 1) })
            {
                Add(new OrderDetail { OrderId = orders[order], ProductId = ids[product], Quantity = quantity });
            }
            // Top selling ranks by quantity sold, B 5, C 4, A 3, and leaves out D, which never
            // sold.
            Assert.Equal("B,C,A", Names(service.GetProductsTopSelling(Ask(506, new GetProductsTopSellingRequest()))));
            // Bought with A: C shares two of A's orders with 4 units and B shares one with 5
            // units, and the expected order puts C first.
            Assert.Equal("C,B", Names(service.GetProductsAlsoBought(Ask(506, new GetProductsAlsoBoughtRequest { ProductId = ids[0] }))));
            var range = new GetProductsPurchasedInDateRangeRequest { DateStart = new DateTime(2021, 1, 1), DateEnd = new DateTime(2021, 12, 31) };
            // Only the two 2021 orders fall in range, and they hold A and C.
            Assert.Equal("A,C", Names(service.GetProductsPurchasedInDateRange(Ask(506, range))));
        }

        [Fact]
        public void SearchesProducts()
        {
            AddShop(507);
            var dept = Add(new Department { ShopId = 507, Name = "Garden" }).DepartmentId;
            // Red hose is call-for-pricing, carries manufacturer 9 and sits in Garden. Green hose
            // is in Garden, Old hose is inactive with no department, and Rake does not match
            // "hose".
            var call = Item(507, "Red hose", 5, true, dept);
            call.IsCallForPricing = true;
            call.ManufacturerId = 9;
            Create(call);
            Create(Item(507, "Green hose", 6, true, dept));
            Create(Item(507, "Old hose", 7, false));
            Create(Item(507, "Rake", 8));

            // Search ignores case, includes inactive products and returns names in ascending
            // order.
            Assert.Equal("Green hose,Old hose,Red hose", Names(service.SearchProducts(Ask(507, new SearchProductsRequest { SearchTerm = "HOSE" }))));
            // The active search drops Old hose, and descending call-for-pricing order puts Red
            // hose ahead of Green hose.
            var active = Ask(507, new SearchActiveProductsRequest { SearchTerm = "hose", CallForPricingOrderDirection = OrderDirection.Descending });
            Assert.Equal("Red hose,Green hose", Names(service.SearchActiveProducts(active)));
            Assert.Equal("Green hose,Red hose", Names(service.SearchProductsByDepartment(Ask(507, new SearchProductsByDepartmentRequest { SearchTerm = "hose", DepartmentId = dept }))));
            // Only Red hose carries manufacturer 9.
            Assert.Equal("Red hose", Names(service.SearchProductsByManufacturer(Ask(507, new SearchProductsByManufacturerRequest { SearchTerm = "hose", ManufacturerId = 9 }))));
            Assert.Equal("Red hose", Names(service.SearchProductsByDepartmentAndManufacturer(Ask(507, new SearchProductsByDepartmentAndManufacturerRequest { SearchTerm = "red", DepartmentId = dept, ManufacturerId = 9 }))));
            // The active names containing "e" are Red hose, Green hose and Rake, so TotalCount is
            // 3 while one row per page returns one product.
            var found = service.GetActiveProductsBySearch(Ask(507, new GetActiveProductsBySearchRequest { SearchTerm = "e", RowsPerPage = 1 }));
            Assert.Equal((1, 3), (found.Products.Count, found.TotalCount));
            // An unknown language on an otherwise valid search faults with InvalidLanguage.
            var bad = Ask(507, new SearchProductsRequest { SearchTerm = "hose" });
            bad.LanguageLocalization = "xx-XX";
            Fault(Detail.InvalidLanguage, () => service.SearchProducts(bad));
        }

        [Fact]
        public void PredictiveSearchStopsAtTwentyNames()
        {
            AddShop(508);
            // Creates Widget 10 to Widget 34, 25 names that all match "wid"; with two-digit
            // numbers, text order equals numeric order.
            for (var i = 10; i < 35; i++)
            {
                Create(Item(508, "Widget " + i));
            }
            // Gadget does not contain "wid" and must not appear.
            Create(Item(508, "Gadget"));
            var results = service.GetPredictiveSearchResults(new GetPredictiveSearchResultsRequest { ShopId = 508, LanguageLocalization = "en-US", SearchTerm = "wid" }).Results;
            // Results are capped at 20, so the first is Widget 10 and the last Widget 29, in
            // ascending name order.
            Assert.Equal(20, results.Count);
            Assert.Equal(("Widget 10", "Widget 29"), (results.First(), results.Last()));
        }
    }
}
