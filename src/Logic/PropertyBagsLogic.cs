/*
 * Sets a named string value for a customer, adding the row when the customer has none under that
 * name and overwriting it otherwise, after confirming the customer exists.
 */
namespace Telravex.Acs.Services
{
    using System.Linq;
    using Telravex.Acs.Dal;
    using Telravex.Exceptions;

    public static class PropertyBagsLogic
    {
        public static void CreatePropertyBag(string name, string value, long customerId)
        {
            using (var db = new TelravexCommerceServerDataContext())
            {
                if (!db.Customers.Any(c => c.CustomerId == customerId))
                {
                    throw new RecordNotFoundException<Customer>();
                }
                // Name and customer together pick the row, so repeat calls replace the value
                // instead of adding duplicates.
                var bag = db.PropertyBags.FirstOrDefault(p => p.CustomerId == customerId && p.Name == name);
                if (bag == null)
                {
                    bag = new PropertyBag { CustomerId = customerId, Name = name };
                    db.PropertyBags.Add(bag);
                }
                bag.Value = value;
                db.SubmitChanges();
            }
        }
    }
}
