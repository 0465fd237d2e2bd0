/*
 * Defines the exceptions raised across the services, plus a collector for validation errors.
 * ValidationErrors walks an object and its nested DTOs using data annotations and files each
 * message under a member name. ValidationException then copies those errors and records the name
 * of the validated type. The generic record-not-found type derives from the plain one, so a single
 * catch covers any entity. Most of the other types carry only a fixed message.
 */
namespace Telravex.Exceptions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;

    /// <summary>
    /// Maps each member name to the messages raised for it. Entries build up across Validate calls,
    /// because nothing here clears them.
    /// </summary>
    public class ValidationErrors : Dictionary<string, List<string>>
    {
        public void Validate(object instance)
        {
            if (instance == null)
            {
                return;
            }
            var results = new List<ValidationResult>();
            // Passing true checks every property attribute, not only Required ones. Failures are
            // collected into results instead of being thrown.
            Validator.TryValidateObject(instance, new ValidationContext(instance), results, true);
            foreach (var result in results)
            {
                // A result with no member names is filed under the type's short name. Keys carry
                // no path, so if two nested objects both fail on a property called Name, their
                // messages share one Name list.
                foreach (var member in result.MemberNames.DefaultIfEmpty(instance.GetType().Name))
                {
                    if (!ContainsKey(member))
                    {
                        this[member] = new List<string>();
                    }
                    this[member].Add(result.ErrorMessage);
                }
            }
            // Selects the children to recurse into: public properties whose type, or first generic
            // argument, sits in a namespace starting with Telravex.Acs.Dto. Indexers are left out
            // because reading them needs index arguments. A List<X> of such a type qualifies
            // through X, while a string does not. A null namespace counts as empty.
            var held = instance.GetType().GetProperties()
                .Where(p => p.GetIndexParameters().Length == 0)
                .Where(p => ((p.PropertyType.IsGenericType ? p.PropertyType.GetGenericArguments()[0] : p.PropertyType).Namespace ?? string.Empty).StartsWith("Telravex.Acs.Dto"))
                .Select(p => p.GetValue(instance));
            foreach (var value in held)
            {
                // An enumerable value is checked element by element, so a selected type that also
                // implements IEnumerable has only its elements validated. Null values and null
                // elements stop at the null check at the top.
                if (value is IEnumerable items)
                {
                    foreach (var item in items)
                    {
                        Validate(item);
                    }
                }
                else
                {
                    Validate(value);
                }
            }
        }
    }

    public class ValidationException : Exception
    {
        public ValidationException(string typeName, ValidationErrors errors)
            : base(string.Format("Validation of {0} failed.", typeName))
        {
            TypeName = typeName;
            // Copying into a new dictionary keeps keys added to the collector later out of this
            // exception. Each message list is still the same List instance, though.
            Errors = new Dictionary<string, List<string>>(errors);
        }

        public string TypeName { get; private set; }
        public IDictionary<string, List<string>> Errors { get; private set; }
    }

    public class RecordNotFoundException : Exception
    {
        public RecordNotFoundException() : base("Record not found.") { }
        public RecordNotFoundException(string message) : base(message) { }
    }

    /// <summary>
    /// The default message uses the short type name, so with T as Customer it reads 'Customer not
    /// found.'
    /// </summary>
    public class RecordNotFoundException<T> : RecordNotFoundException
    {
        public RecordNotFoundException() : base(typeof(T).Name + " not found.") { }
        public RecordNotFoundException(string message) : base(message) { }
    }

    public class InvalidUserNameException : Exception
    {
        public InvalidUserNameException() : base("The user name is not valid.") { }
    }

    public class InvalidPasswordException : Exception
    {
        public InvalidPasswordException() : base("The password is not valid.") { }
    }

    public class InvalidEmailAddressException : Exception
    {
        public InvalidEmailAddressException() : base("The e-mail address is not valid.") { }
    }

    public class MissingTokenNewPasswordException : Exception
    {
        public MissingTokenNewPasswordException() : base("The e-mail template lacks the token [NewPassword].") { }
    }

    public class ProductNotFoundException : Exception
    {
        public ProductNotFoundException() : base("The product was not found.") { }
    }

    public class CurrencyNotFoundException : Exception
    {
        public CurrencyNotFoundException() : base("The currency was not found.") { }
    }

    public class InvalidLanguageException : Exception
    {
        public InvalidLanguageException() : base("The language is not valid.") { }
    }

    /// <summary>
    /// With T named Currency and value XYZ, the message reads: Currency 'XYZ' does not exist. A
    /// null value leaves the quotes empty.
    /// </summary>
    public class LookupValueDoesNotExistException<T> : Exception
    {
        public LookupValueDoesNotExistException(object value) : base(string.Format("{0} '{1}' does not exist.", typeof(T).Name, value)) { }
    }

    public class ProductVariationAlreadyExistsException : Exception
    {
        public ProductVariationAlreadyExistsException() : base("The product already has a variation of that type name.") { }
    }

    public class ProductVariationNotFoundException : Exception
    {
        public ProductVariationNotFoundException() : base("The product variation was not found.") { }
    }

    public class ProductTypeFieldAlreadyUsedException : Exception
    {
        public ProductTypeFieldAlreadyUsedException() : base("A field of the product type is already used by products.") { }
    }

    public class DefaultLocaleTranslationNotDefinedException : Exception
    {
        public DefaultLocaleTranslationNotDefinedException() : base("The shop has no translation for its default locale.") { }
    }

    public class GiftRegistryItemAlreadyExistsException : Exception
    {
        public GiftRegistryItemAlreadyExistsException() : base("The gift registry already holds the item.") { }
    }

    public class ShoppingCartAlreadyAssignedToCustomerException : Exception
    {
        /// <summary>
        /// The id is also exposed as ShoppingCartId, so handlers can read it without parsing the
        /// message.
        /// </summary>
        public ShoppingCartAlreadyAssignedToCustomerException(long shoppingCartId)
            : base(string.Format("Shopping cart {0} is already assigned to a customer.", shoppingCartId))
        {
            ShoppingCartId = shoppingCartId;
        }

        public long ShoppingCartId { get; private set; }
    }

    public class ShoppingCartNotFoundException : Exception
    {
        public ShoppingCartNotFoundException() : base("Shopping Cart not found.") { }
    }

    public class PaymentGatewayShouldBeActive : Exception
    {
        public PaymentGatewayShouldBeActive() : base("A shop must keep an active payment gateway.") { }
    }
}
