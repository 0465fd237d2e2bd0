/*
 * Manages product types, their named fields and the values that products store against those
 * fields. Each public method opens its own data context. Create and modify both go through Write,
 * which reconciles the stored field rows with the incoming field list. Read projects types
 * together with their fields, ordered by field id. Stored product values are protected: removing a
 * field that already holds values throws, and deleting a type that has values throws unless the
 * caller confirms. Typing information links one product to a type and replaces all of that
 * product's field values as one set.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.EntityFrameworkCore;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Services.Messages.ProductTyping;
    using Telravex.Acs.Services.Messages.ProductTyping.Serialisable;
    using Telravex.Exceptions;
    using Dto = Telravex.Acs.Dto.ProductTyping;

    public static class ProductTypeLogic
    {
        public static void CreateProductType(CreateProductTypeRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // The shop is set only here. Write copies the name but never the shop, so a later
                // modify keeps the type in its original shop.
                var productType = new ProductType { ShopId = request.ProductType.ShopId };
                db.ProductTypes.Add(productType);
                Write(db, productType, request.ProductType);
            }
        }

        public static void ModifyProductType(ModifyProductTypeRequest request)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                Write(db, db.ProductTypes.Find(request.ProductType.Id) ?? throw new RecordNotFoundException<ProductType>(), request.ProductType);
            }
        }

        public static void DeleteProductType(long productTypeId, bool confirmDelete)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var productType = db.ProductTypes.Find(productTypeId) ?? throw new RecordNotFoundException<ProductType>();
                var fields = db.ProductTypeFields.Where(f => f.ProductTypeId == productTypeId);
                // This is a deferred query, used twice: once by Any and once by ExecuteDelete. It
                // finds values through the fields query, so it has to run before the fields are
                // deleted on the next lines.
                var values = db.ProductFieldValues.Where(v => fields.Any(f => f.ProductTypeFieldId == v.ProductTypeFieldId));
                if (!confirmDelete && values.Any())
                {
                    throw new ProductTypeFieldAlreadyUsedException();
                }
                // ExecuteDelete and ExecuteUpdate run in the database immediately, outside the
                // change tracker. Values, then fields, then product links are therefore gone
                // before SubmitChanges removes the type row.
                values.ExecuteDelete();
                fields.ExecuteDelete();
                // Products of this type are not deleted. They are detached by setting their type
                // to null.
                db.Products.Where(p => p.ProductTypeId == productTypeId).ExecuteUpdate(s => s.SetProperty(p => p.ProductTypeId, (long?)null));
                db.ProductTypes.Remove(productType);
                db.SubmitChanges();
            }
        }

        public static Dto.ProductType GetProductType(long productTypeId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                // Read returns a list for the single id. An empty list means the id does not
                // exist.
                return Read(db, db.ProductTypes.Where(t => t.ProductTypeId == productTypeId)).FirstOrDefault() ?? throw new RecordNotFoundException<ProductType>();
            }
        }

        public static List<Dto.ProductType> GetAllProductTypes(long shopId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                return Read(db, db.ProductTypes.Where(t => t.ShopId == shopId).OrderBy(t => t.Name));
            }
        }

        public static TypingInformation GetTypingInformation(long productId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var product = db.Products.Find(productId) ?? throw new ProductNotFoundException();
                // Every field of the product's type is listed, in field-id order, whether filled
                // or not. Value is null when the product has no stored value for that field.
                return new TypingInformation
                {
                    ProductId = productId,
                    ProductTypeId = product.ProductTypeId,
                    FieldValues = db.ProductTypeFields.Where(f => f.ProductTypeId == product.ProductTypeId).OrderBy(f => f.ProductTypeFieldId).Select(f => new TypingFieldValue
                    {
                        ProductTypeFieldId = f.ProductTypeFieldId,
                        Name = f.Name,
                        Value = db.ProductFieldValues.Where(v => v.ProductId == productId && v.ProductTypeFieldId == f.ProductTypeFieldId).Select(v => v.Value).FirstOrDefault()
                    }).ToList()
                };
            }
        }

        public static void SaveTypingInformation(TypingInformation typingInformation)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                var product = db.Products.Find(typingInformation.ProductId) ?? throw new ProductNotFoundException();
                // A null type is allowed and clears the product's type. A non-null type must
                // belong to the product's shop; otherwise it is reported as not found.
                if (typingInformation.ProductTypeId != null && !db.ProductTypes.Any(t => t.ProductTypeId == typingInformation.ProductTypeId && t.ShopId == product.ShopId))
                {
                    throw new RecordNotFoundException<ProductType>();
                }
                // These are the ids of the chosen type's fields. Any incoming value for another
                // field id rejects the whole save before anything is changed.
                var fieldIds = db.ProductTypeFields.Where(f => f.ProductTypeId == typingInformation.ProductTypeId).Select(f => f.ProductTypeFieldId).ToList();
                var values = typingInformation.FieldValues ?? new List<TypingFieldValue>();
                if (values.Any(v => !fieldIds.Contains(v.ProductTypeFieldId)))
                {
                    throw new RecordNotFoundException<ProductTypeField>();
                }
                product.ProductTypeId = typingInformation.ProductTypeId;
                // All of the product's existing values are removed and the incoming set is added.
                // A field left out of the list is cleared, and a null list clears every value.
                db.ProductFieldValues.RemoveRange(db.ProductFieldValues.Where(v => v.ProductId == product.ProductId));
                db.ProductFieldValues.AddRange(values.Select(v => new ProductFieldValue { ProductId = product.ProductId, ProductTypeFieldId = v.ProductTypeFieldId, Value = v.Value }));
                db.SubmitChanges();
            }
        }

        /// <summary>
        /// A null Fields list keeps the current fields, rebuilt from the stored rows. Id 0 marks a
        /// new field; a non-zero id must be an existing field of this type. Stored rows missing
        /// from the list are deleted, but only if no product value uses them. Example: stored {5
        /// "Colour", 6 "Size"}, incoming {5 "Color", 0 "Weight"}: 6 is removed, 5 is renamed and
        /// Weight is added.
        /// </summary>
        private static void Write(TelravexCommerceServerDataContext db, ProductType productType, Dto.ProductType dto)
        {
            var rows = db.ProductTypeFields.Where(f => f.ProductTypeId == productType.ProductTypeId).ToList();
            var fields = dto.Fields ?? rows.Select(r => new Dto.ProductTypeField { Id = r.ProductTypeFieldId, Name = r.Name }).ToList();
            if (fields.Any(f => f.Id != 0 && !rows.Any(r => r.ProductTypeFieldId == f.Id)))
            {
                throw new RecordNotFoundException<ProductTypeField>();
            }
            var removedIds = rows.Where(r => !fields.Any(f => f.Id == r.ProductTypeFieldId)).Select(r => r.ProductTypeFieldId).ToList();
            if (db.ProductFieldValues.Any(v => removedIds.Contains(v.ProductTypeFieldId)))
            {
                throw new ProductTypeFieldAlreadyUsedException();
            }
            productType.Name = dto.Name;
            db.ProductTypeFields.RemoveRange(rows.Where(r => removedIds.Contains(r.ProductTypeFieldId)));
            // DefaultIfEmpty keeps the current name for rows that are not in the list. Those are
            // only the removed rows, which are deleted in the same save.
            rows.ForEach(r => r.Name = fields.Where(f => f.Id == r.ProductTypeFieldId).Select(f => f.Name).DefaultIfEmpty(r.Name).First());
            // This first save stores the name, the renames and the removals. The new field rows
            // are built only afterwards, so they read productType.ProductTypeId after the type
            // itself has been saved.
            db.SubmitChanges();
            db.ProductTypeFields.AddRange(fields.Where(f => f.Id == 0).Select(f => new ProductTypeField { ProductTypeId = productType.ProductTypeId, Name = f.Name }));
            db.SubmitChanges();
        }

        /// <summary>
        /// Runs a single query. Each type gets a nested list of its fields, ordered by field id.
        /// The caller supplies the filtering and the ordering of the types.
        /// </summary>
        private static List<Dto.ProductType> Read(TelravexCommerceServerDataContext db, IQueryable<ProductType> productTypes)
        {
            return productTypes.Select(t => new Dto.ProductType
            {
                Id = t.ProductTypeId,
                ShopId = t.ShopId,
                Name = t.Name,
                Fields = db.ProductTypeFields.Where(f => f.ProductTypeId == t.ProductTypeId).OrderBy(f => f.ProductTypeFieldId)
                    .Select(f => new Dto.ProductTypeField { Id = f.ProductTypeFieldId, Name = f.Name }).ToList()
            }).ToList();
        }
    }
}
