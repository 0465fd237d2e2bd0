/*
 * Maps currencies per shop and gives the data context create, update, delete and read-by-id
 * helpers. Create goes through change tracking, while update and delete run directly as EF Core
 * bulk statements.
 */
namespace Telravex.Acs.Dal
{
    using System.Linq;
    using Microsoft.EntityFrameworkCore;

    public class Currency
    {
        public long Id { get; set; }
        public long ShopId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public bool IsHidden { get; set; }
    }

    public partial class TelravexCommerceServerDataContext
    {
        public DbSet<Currency> Currencies { get; set; }

        public void Currency_Create(long shopId, string code, string description, bool isHidden, ref long? id)
        {
            var currency = new Currency { ShopId = shopId, Code = code, Description = description, IsHidden = isHidden };
            Currencies.Add(currency);
            // Id is read only after SubmitChanges, so the ref parameter receives whatever key the
            // entity holds once that call returns.
            SubmitChanges();
            id = currency.Id;
        }

        public void Currency_Update(long id, string code, string description, bool isHidden)
        {
            // ExecuteUpdate runs one UPDATE in the database without loading the row or changing
            // tracked entities. An unknown id updates zero rows and raises no error.
            Currencies.Where(c => c.Id == id).ExecuteUpdate(s => s
                .SetProperty(c => c.Code, code)
                .SetProperty(c => c.Description, description)
                .SetProperty(c => c.IsHidden, isHidden));
        }

        public void Currency_Delete(long id)
        {
            Currencies.Where(c => c.Id == id).ExecuteDelete();
        }

        public IQueryable<Currency> Currency_ReadById(long id)
        {
            return Currencies.Where(c => c.Id == id);
        }
    }
}
