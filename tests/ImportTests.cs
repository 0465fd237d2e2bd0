/*
 * Tests the CSV import features of ShopService. GetImportSchemaByType gives the field list for an
 * entity type. GetImportSampleRows previews the first rows as they would be imported. DoImport
 * creates each row and keeps none of them when any row fails. Errors come back as a
 * ValidationFault whose Errors are keyed by row or by field name.
 */
using System.Linq;
using System.ServiceModel;
using Telravex.Acs.Dal;
using Telravex.Acs.Dto.Shops;
using Telravex.Acs.Services;
using Telravex.Acs.Services.Faults;
using Telravex.Acs.Services.Messages.Shops;
using Xunit;

namespace Telravex.Acs.Tests
{
    public class ImportTests
    {
        private readonly ShopService service = new ShopService();

        [Fact]
        public void GivesTheSchemaOfAnEntityType()
        {
            // The schema for Manufacturer lists Name and then IsActive, in that order.
            Assert.Equal(new[] { "Name", "IsActive" }, service.GetImportSchemaByType(new GetImportSchemaByTypeRequest { ShopId = 960, Entity = "Manufacturer" }).Fields);
        }

        [Fact]
        public void ReadsBackTheFirstRowsAsTheyWouldBeImported()
        {
            // The header 'sku' differs in case from the field name. The second row quotes a comma
            // inside 'B,2' and leaves ManufacturerId empty. There are three data rows, but only
            // two are asked for.
            var csv = "sku,IsActive,ManufacturerId\nA-1,true,7\n\"B,2\",false,\nC-3,true,9\n";
            var rows = service.GetImportSampleRows(new GetImportSampleRowsRequest { ImportExport = new ImportExport { ShopId = 961, EntityType = "product", Data = csv }, NumberOfRows = 2 }).Rows;

            Assert.Equal(2, rows.Count);
            // Values follow the entity's field order, not the CSV's column order. Unset text
            // fields are empty strings, and booleans read True or False.
            Assert.Equal(new[] { "A-1", "", "7", "", "True", "False", "False" }, rows[0].Fields.Select(f => f.Value));
            Assert.Equal("B,2", rows[1].Fields.Single(f => f.Name == "Sku").Value);
            Assert.Equal("", rows[1].Fields.Single(f => f.Name == "ManufacturerId").Value);
            // 'maybe' is not a boolean, so the preview fails with an error keyed 'Row 1', counting
            // the first data row after the header as row 1.
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.GetImportSampleRows(new GetImportSampleRowsRequest { ImportExport = new ImportExport { ShopId = 961, EntityType = "Product", Data = "Sku,IsActive\nA-1,maybe" }, NumberOfRows = 5 }));
            Assert.Contains("Row 1", fault.Detail.Errors.Keys);
        }

        [Fact]
        public void ImportsEachRowThroughTheCreateLogicOrNoneOnAMistake()
        {
            // The quoted 'Acme, Inc.' keeps its comma, and both rows are created.
            service.DoImport(new DoImportRequest { ImportExport = new ImportExport { ShopId = 962, EntityType = "Manufacturer", Data = "Name,IsActive\n\"Acme, Inc.\",true\nBolt,false\n" } });
            // Bolt already exists in shop 962, so this import fails. Cog is not kept either: the
            // query below lists only the first import's two rows.
            Assert.Throws<FaultException<ValidationFault>>(() => service.DoImport(new DoImportRequest { ImportExport = new ImportExport { ShopId = 962, EntityType = "Manufacturer", Data = "Name\nCog\nBolt\n" } }));

            using (var db = new TelravexCommerceServerDataContext())
            {
                Assert.Equal(new[] { "Acme, Inc.:True", "Bolt:False" }, db.Manufacturers.Where(m => m.ShopId == 962).OrderBy(m => m.Name).AsEnumerable().Select(m => m.Name + ":" + m.IsActive));
                db.Shops.Add(new Dal.Shop { ShopId = 964 });
                db.SubmitChanges();
            }
            // The user name repeats within the file, so the import fails. The lookup after it
            // shows that even the first row's user was not kept.
            Assert.Throws<FaultException<ValidationFault>>(() => service.DoImport(new DoImportRequest { ImportExport = new ImportExport { ShopId = 964, EntityType = "Customer", Data = "UserName\nann964\nann964\n" } }));
            Assert.Null(UsersLogic.GetUserByUserName("ann964", 964));
        }

        [Fact]
        public void RefusesAnUnknownEntityType()
        {
            // An unknown entity type gives an error keyed 'EntityType', and the schema call
            // refuses the same type.
            var fault = Assert.Throws<FaultException<ValidationFault>>(() => service.DoImport(new DoImportRequest { ImportExport = new ImportExport { ShopId = 963, EntityType = "Planet", Data = "Name\nMars" } }));
            Assert.Contains("EntityType", fault.Detail.Errors.Keys);
            Assert.Throws<FaultException<ValidationFault>>(() => service.GetImportSchemaByType(new GetImportSchemaByTypeRequest { ShopId = 963, Entity = "Planet" }));
        }
    }
}
