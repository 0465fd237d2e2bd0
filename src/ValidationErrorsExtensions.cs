/*
 * Gives any request type a ValidateRequest extension that collects validation errors and throws
 * ValidationException, tagged with the given name, when any exist.
 */
namespace Telravex.Acs.Services
{
    public static class ValidationErrorsExtensions
    {
        public static void ValidateRequest<T>(this T request, string typeName)
        {
            var validationErrors = new Exceptions.ValidationErrors();
            validationErrors.Validate(request);

            if (validationErrors.Count > 0)
            {
                throw new Exceptions.ValidationException(typeName, validationErrors);
            }
        }
    }
}
