/*
 * Drives the product typing service through its request and response messages, checking how
 * product types and their fields are created, edited and deleted, and how typing values are stored
 * on a product. The Create helper writes a type and then reads it back by name, which gives the
 * tests the stored ids of the type and its fields. Tests edit those returned DTOs and send them
 * back, so field ids decide which fields are renamed, dropped or added. Each test uses its own
 * shop ids, so listing a shop's types only sees that test's rows.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.ProductTyping;
using Telravex.Acs.Services.Messages.ProductTyping.Serialisable;
using Telravex.Exceptions;
using Xunit;
using TypingDto = Telravex.Acs.Dto.ProductTyping;

namespace Telravex.Acs.Tests
{
    public class ProductTypingServiceTests
    {
        private readonly ProductTypingService service = new ProductTypingService();

        /// <summary>
        /// Lists the shop's types after creating one and picks the new type by name, because that
        /// is how the stored ids are obtained. Single throws if the name appears twice in the shop,
        /// so each call within a shop needs a fresh name.
        /// </summary>
        private TypingDto.ProductType Create(long shopId, string name, params string[] fields)
        {
            service.CreateProductType(new CreateProductTypeRequest { ProductType = new TypingDto.ProductType { ShopId = shopId, Name = name, Fields = fields.Select(f => new TypingDto.ProductTypeField { Name = f }).ToList() } });
            return service.GetProductTypes(new GetProductTypesRequest { ShopId = shopId }).ProductTypes.Single(t => t.Name == name);
        }

        private static string Fields(TypingDto.ProductType type)
        {
            // Flattens field names into one comparable string, for example fields Colour and Size
            // give "Colour,Size", in the order the service returns them.
            return string.Join(",", type.Fields.Select(f => f.Name));
        }

        [Fact]
        public void MaintainsAProductType()
        {
            var type = Create(700, "Shirt", "Colour", "Size");
            Assert.Equal("Colour,Size", Fields(type));

            // The first field keeps its id and is renamed, the second is removed and the third has
            // no id, so one modify call must rename, delete and insert.
            type.Name = "T-shirt";
            type.Fields[0].Name = "Color";
            type.Fields.RemoveAt(1);
            type.Fields.Add(new TypingDto.ProductTypeField { Name = "Fabric" });
            service.ModifyProductType(new ModifyProductTypeRequest { ProductType = type });
            var read = service.GetProductType(new GetProductTypeRequest { ProductTypeId = type.Id }).ProductType;
            Assert.Equal(("T-shirt", "Color,Fabric"), (read.Name, Fields(read)));

            // A type with no Name must be rejected, with the error keyed by the property name.
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.CreateProductType(new CreateProductTypeRequest { ProductType = new TypingDto.ProductType { ShopId = 700 } }));
            Assert.Contains("Name", fault.Detail.Errors.Keys);
            // The type has no stored values, so deleting it needs no ConfirmDelete.
            service.DeleteProductType(new DeleteProductTypeRequest { ProductTypeId = type.Id });
            Assert.Empty(service.GetProductTypes(new GetProductTypesRequest { ShopId = 700 }).ProductTypes);
        }

        [Fact]
        public void KeepsTypingInformationAndGuardsUsedFields()
        {
            var type = Create(701, "Book", "Author", "Pages");
            long productId;
            // The product row is written straight through the data context, and its generated
            // ProductId is only read after SubmitChanges.
            using (var db = new TelravexCommerceServerDataContext())
            {
                var product = new Product { ShopId = 701, Sku = "B-1" };
                db.Products.Add(product);
                db.SubmitChanges();
                productId = product.ProductId;
            }
            // Only the first field, Author, gets a value.
            var values = new List<TypingFieldValue> { new TypingFieldValue { ProductTypeFieldId = type.Fields[0].Id, Value = "Austen" } };
            service.SaveTypingInformation(new SaveTypingInformationRequest { TypingInformation = new TypingInformation { ProductId = productId, ProductTypeId = type.Id, FieldValues = values } });
            var info = service.GetTypingInformation(new GetTypingInformationRequest { ProductId = productId }).TypingInformation;
            // The read returns every field of the type, so Pages shows up with no value.
            Assert.Equal((type.Id, "Author=Austen,Pages="), (info.ProductTypeId.Value, string.Join(",", info.FieldValues.Select(v => v.Name + "=" + v.Value))));

            var other = Create(702, "Film", "Director");
            // Points the saved value at a field that belongs to the other type.
            values[0].ProductTypeFieldId = other.Fields[0].Id;
            // The type lives in shop 702 while the product is in shop 701, so the lookup fails on
            // the type.
            Assert.Throws<RecordNotFoundException<ProductType>>(() => service.SaveTypingInformation(new SaveTypingInformationRequest { TypingInformation = new TypingInformation { ProductId = productId, ProductTypeId = other.Id } }));
            // The type is right but the field id belongs to another type, so the lookup fails on
            // the field.
            Assert.Throws<RecordNotFoundException<ProductTypeField>>(() => service.SaveTypingInformation(new SaveTypingInformationRequest { TypingInformation = new TypingInformation { ProductId = productId, ProductTypeId = type.Id, FieldValues = values } }));

            // Author now has a stored value, so a modify that drops it throws this exception
            // directly and not as a fault.
            type.Fields.RemoveAt(0);
            Assert.Throws<ProductTypeFieldAlreadyUsedException>(() => service.ModifyProductType(new ModifyProductTypeRequest { ProductType = type }));
            // Without ConfirmDelete, deleting a type whose field is in use comes back as a fault
            // with the used-field detail.
            var fault = Assert.Throws<FaultException<ProductTypeFault>>(() => service.DeleteProductType(new DeleteProductTypeRequest { ProductTypeId = type.Id }));
            Assert.Equal(ProductTypeFault.FaultDetail.ProductTypeFieldAlreadyUsed, fault.Detail.Detail);

            // With ConfirmDelete the delete goes ahead and also clears the product's typing
            // information, so the type id reads back null and no values remain.
            service.DeleteProductType(new DeleteProductTypeRequest { ProductTypeId = type.Id, ConfirmDelete = true });
            info = service.GetTypingInformation(new GetTypingInformationRequest { ProductId = productId }).TypingInformation;
            Assert.Null(info.ProductTypeId);
            Assert.Empty(info.FieldValues);
        }
    }
}
