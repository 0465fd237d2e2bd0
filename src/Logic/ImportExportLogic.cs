/*
 * Imports products, departments, manufacturers and customers from comma-separated text whose
 * header row names the columns. EntityTypes maps each entity name to the row type built by
 * reflection and to the columns it accepts. Read parses and checks every row and collects the
 * errors by row, then throws once, so nothing is created when any row fails those checks. DoImport
 * passes each checked row to the matching create logic. GetImportSampleRows runs the same parsing
 * on the first rows to preview their values.
 */
namespace Telravex.Acs.Services
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Web.Security;
    using Microsoft.VisualBasic.FileIO;
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto.Shops;
    using Telravex.Acs.EntityServices.Logic;
    using Telravex.Acs.Services.Logic;
    using Telravex.Acs.Services.Messages.Departments;
    using Telravex.Acs.Services.Messages.Products;
    using Telravex.Exceptions;
    using Telravex.Extensions;
    using CustomerDto = Telravex.Acs.Dto.Customers.Customer;
    using ProductDto = Telravex.Acs.Dto.Products.Product;

    public static class ImportExportLogic
    {
        /// <summary>
        /// Entity names are matched ignoring case. Each field list is both the set of allowed
        /// header names and the column order of the sample rows.
        /// </summary>
        private static readonly Dictionary<string, (Type Type, List<string> Fields)> EntityTypes = new Dictionary<string, (Type, List<string>)>(StringComparer.OrdinalIgnoreCase)
        {
            { "Product", (typeof(ProductDto), new List<string> { "Sku", "ModelNumber", "ManufacturerId", "ProductTypeId", "IsActive", "IsFeatured", "IsCallForPricing" }) },
            { "Department", (typeof(CreateDepartmentWithIdRequest), new List<string> { "Id", "ParentId", "ImageId", "SortOrder", "IsHidden", "PageName" }) },
            { "Manufacturer", (typeof(Manufacturer), new List<string> { "Name", "IsActive" }) },
            { "Customer", (typeof(CustomerDto), new List<string> { "UserName", "Password", "Role", "FirstName", "LastName", "Email" }) }
        };

        public static List<string> GetSchema(string entityType)
        {
            return Find(entityType).Fields.ToList();
        }

        public static List<ImportRow> GetImportSampleRows(ImportExport importExport, int numberOfRows)
        {
            var fields = Find(importExport.EntityType).Fields;
            // Every listed field is read back by reflection and formatted in the invariant
            // culture. A field absent from the header therefore shows its default, such as an
            // empty string or False.
            return Read(importExport, numberOfRows)
                .Select(row => new ImportRow { Fields = fields.Select(f => new ImportField { Name = f, Value = Convert.ToString(row.GetType().GetProperty(f).GetValue(row), CultureInfo.InvariantCulture) }).ToList() })
                .ToList();
        }

        public static void DoImport(ImportExport importExport)
        {
            // int.MaxValue reads every row. Read throws before any row is created if any row is
            // invalid.
            foreach (var row in Read(importExport, int.MaxValue))
            {
                Create(row);
            }
        }

        private static void Create(object row)
        {
            switch (row)
            {
                case ProductDto product:
                    ProductsLogic.Create(new CreateProductRequest { Product = product });
                    break;
                case CreateDepartmentWithIdRequest department:
                    using (var db = new TelravexCommerceServerDataContext())
                    {
                        // Zero image or parent ids become null, so the department is stored
                        // without them.
                        db.Department_CreateWithId(department.Id, department.ShopId, department.ImageId.MakeNullIfZero(), department.SortOrder, department.IsHidden, department.ParentId.MakeNullIfZero(), department.PageName);
                    }
                    break;
                case Manufacturer manufacturer:
                    ManufacturersLogic.Create(manufacturer);
                    break;
                case CustomerDto customer:
                    // Customer creation reports failure through an error code rather than an
                    // exception. The code becomes a validation error keyed on UserName, and rows
                    // created earlier in this loop are not undone here.
                    var errorCode = CustomersLogic.CreateCustomer(customer).ErrorCode;
                    if (errorCode != null)
                    {
                        throw Invalid("UserName", customer.UserName + ": " + errorCode);
                    }
                    break;
            }
        }

        private static List<object> Read(ImportExport importExport, int numberOfRows)
        {
            var (type, fields) = Find(importExport.EntityType);
            var errors = new ValidationErrors();
            var rows = new List<object>();
            using (var parser = new TextFieldParser(new StringReader(importExport.Data)) { HasFieldsEnclosedInQuotes = true })
            {
                parser.SetDelimiters(",");
                // Header names are matched to the known fields ignoring case and rewritten to the
                // field's spelling, so "sku" becomes "Sku" and GetProperty later finds it. Names
                // that match no field stay as written and are reported together. Empty data gives
                // an empty header and no rows.
                var header = (parser.ReadFields() ?? new string[0]).Select(h => fields.FirstOrDefault(f => string.Equals(f, h, StringComparison.OrdinalIgnoreCase)) ?? h).ToArray();
                var unknown = header.Except(fields).ToList();
                if (unknown.Any())
                {
                    throw Invalid("Data", "Unknown fields: " + string.Join(", ", unknown));
                }
                while (!parser.EndOfData && rows.Count < numberOfRows)
                {
                    var values = parser.ReadFields();
                    var key = "Row " + (rows.Count + 1);
                    var row = Activator.CreateInstance(type);
                    // Every row type must have a ShopId property, and it is set from the import
                    // rather than from the data.
                    type.GetProperty("ShopId").SetValue(row, importExport.ShopId);
                    // A count mismatch is recorded, but the overlapping columns are still parsed
                    // so their errors appear too. For example, 3 values for 4 fields fills the
                    // first 3.
                    if (values.Length != header.Length)
                    {
                        Add(errors, key, string.Format("{0} values for {1} fields.", values.Length, header.Length));
                    }
                    for (var i = 0; i < Math.Min(header.Length, values.Length); i++)
                    {
                        var property = type.GetProperty(header[i]);
                        // Nullable properties are converted to their underlying type.
                        var target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        try
                        {
                            // Conversion uses the invariant culture, and an empty value sets null.
                            // A failed conversion is reported with the target type name, for
                            // example "IsActive: 'yes' is not a valid Boolean."
                            property.SetValue(row, values[i].Length == 0 ? null : Convert.ChangeType(values[i], target, CultureInfo.InvariantCulture));
                        }
                        catch (Exception e) when (e is FormatException || e is OverflowException)
                        {
                            Add(errors, key, string.Format("{0}: '{1}' is not a valid {2}.", header[i], values[i], target.Name));
                        }
                    }
                    var rowErrors = new ValidationErrors();
                    // The row's own validation runs after its values are set, and its messages are
                    // filed under the row key.
                    rowErrors.Validate(row);
                    rowErrors.SelectMany(e => e.Value).ToList().ForEach(message => Add(errors, key, message));
                    if (row is Manufacturer manufacturer && ManufacturersLogic.DoesExist(manufacturer))
                    {
                        Add(errors, key, string.Format("A manufacturer named '{0}' already exists.", manufacturer.Name));
                    }
                    // A user name clashes if it exists in the shop or appears in an earlier row of
                    // this file. The comparison with earlier rows is case-sensitive.
                    if (row is CustomerDto customer && (UsersLogic.GetUserByUserName(customer.UserName, customer.ShopId) != null || rows.OfType<CustomerDto>().Any(c => c.UserName == customer.UserName)))
                    {
                        Add(errors, key, string.Format("A user named '{0}' already exists.", customer.UserName));
                    }
                    // Role names are checked through the configured role provider, and an empty
                    // role is allowed.
                    if (row is CustomerDto withRole && !string.IsNullOrEmpty(withRole.Role) && !Roles.Provider.RoleExists(withRole.Role))
                    {
                        Add(errors, key, string.Format("The role '{0}' does not exist.", withRole.Role));
                    }
                    rows.Add(row);
                }
            }
            // Every row is read before throwing, so one exception lists the problems of all rows.
            if (errors.Count > 0)
            {
                throw new ValidationException("ImportExport", errors);
            }
            return rows;
        }

        private static (Type Type, List<string> Fields) Find(string entityType)
        {
            // A null entity type is reported as unknown rather than failing inside the dictionary
            // lookup.
            return EntityTypes.TryGetValue(entityType ?? string.Empty, out var found) ? found : throw Invalid("EntityType", "Unknown entity type: " + entityType);
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so callers write "throw Invalid(...)"
        /// where an expression or statement needs a throw.
        /// </summary>
        private static ValidationException Invalid(string key, string message)
        {
            var errors = new ValidationErrors();
            Add(errors, key, message);
            return new ValidationException("ImportExport", errors);
        }

        /// <summary>
        /// Creates the message list for a key on first use, so messages for one row accumulate in
        /// the order added.
        /// </summary>
        private static void Add(ValidationErrors errors, string key, string message)
        {
            if (!errors.ContainsKey(key))
            {
                errors[key] = new List<string>();
            }
            errors[key].Add(message);
        }
    }
}
