/*
 * Serves department operations: creating a department under a caller-chosen id, a paged search of
 * active departments, reads by parent, by parents and by a list of ids, and translations for a
 * shop and locale. Most endpoints validate the request and hand it to DepartmentsLogic; the create
 * and search endpoints call stored procedures directly, and the search builds each Department
 * itself, fetching its image URL with a separate query per department and forming a page URL from
 * its page name or name. The endpoints log a ValidationException and return a validation fault,
 * and log anything else behind a generic unexpected fault, except GetDepartmentTranslation, which
 * has no validation or catch and lets exceptions propagate.
 */
namespace Telravex.Acs.Services
{
    using Telravex.Acs.Dal;
    using Telravex.Acs.Dto.Departments;
    using Telravex.Acs.Services.Faults;
    using Telravex.Acs.Services.Messages.Departments;
    using Telravex.Exceptions;
    using Telravex.Extensions;
    using Telravex.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Department = Telravex.Acs.Dto.Departments.Department;

    /// <summary>
    /// Contains the service endpoint methods around the
    /// Department entity
    /// </summary>
    public class DepartmentService : IDepartmentService
    {
        /// <summary>
        /// Service Endpoint to Create Department
        /// </summary>
        /// <param name="request">Create Department Request</param>
        /// <returns>Department id</returns>
        public CreateDepartmentWithIdResponse CreateDepartmentWithId(CreateDepartmentWithIdRequest request)
        {
            try
            {
                request.ValidateRequest("Department");
                var db = new TelravexCommerceServerDataContext();
                // The id comes from the caller, not the database; ImageId and ParentId pass
                // through MakeNullIfZero before reaching the procedure, and whatever the procedure
                // raises for the id is reported as the generic fault.
                db.Department_CreateWithId(request.Id, request.ShopId, request.ImageId.MakeNullIfZero(),
                    request.SortOrder, request.IsHidden, request.ParentId.MakeNullIfZero(),
                    request.PageName);

                // The response echoes request.Id, since nothing returned by the procedure call is
                // used here.
                return new CreateDepartmentWithIdResponse { DepartmentId = request.Id };
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        /// <summary>
        /// Service Endpoint to Get Active Departments by Search
        /// </summary>
        /// <param name="request">Request Containing Department Information</param>
        /// <returns>List of Departments</returns>
        public GetActiveDepartmentsBySearchResponse GetActiveDepartmentsBySearch(GetActiveDepartmentsBySearchRequest request)
        {
            var response = new GetActiveDepartmentsBySearchResponse();
            var departments = new List<Department>();

            try
            {
                request.ValidateRequest("Department");
                var db = new TelravexCommerceServerDataContext();
                // Filled through ref by the procedure and reported as TotalRowCount; a null
                // becomes 0.
                int? rows = 0;
                var departmentDal = db.DepartmentReadActiveBySearchString(request.ShopId, request.SearchTerm,
                                                                            request.SortBy, request.PageNumber,
                                                                            request.RowsPerPage,
                                                                            request.LanguageLocalization,
                                                                            ref rows);
                // Each row becomes a Department DTO, and each row also costs one image query, so a
                // page of 20 departments issues 20 extra queries.
                foreach (var department in departmentDal)
                {
                    var d = new Department();
                    d.Id = department.DepartmentId;
                    d.Name = department.Name;
                    d.AltTag = department.AltTag;
                    // A null ImageId becomes 0 and is looked up as such; no matching image gives
                    // an empty URL.
                    d.ImageUrl = GetDepartmentImageUrl(department.ImageId.GetValueOrDefault());
                    // PageName is used when non-empty, otherwise Name, both with key C, so
                    // department 42 named Shoes with no page name gets Shoes-C42.aspx; if both are
                    // empty the URL is empty.
                    d.PageUrl = !string.IsNullOrEmpty(department.PageName) ? CreatePageUrl(department.PageName, department.DepartmentId, "C") : 
                        CreatePageUrl(department.Name, department.DepartmentId, "C");                      
                    departments.Add(d);
                }
                response.Departments = departments;
                response.TotalRowCount = rows.GetValueOrDefault();
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }

            return response;
        }

        /// <summary>
        /// Service Endpoint to Get Departments by Parent
        /// </summary>
        /// <param name="request">Request Containing Department Information</param>
        /// <returns>List of Departments</returns>
        public GetByParentResponse GetByParent(GetByParentRequest request)
        {
            try
            {
                request.ValidateRequest("Department");

                var response = new GetByParentResponse();
                // Validation gates the call, and the returned response is built entirely by
                // DepartmentsLogic.
                response = DepartmentsLogic.GetByParent(request);

                return response;
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        public GetParentsResponse GetParents(GetParentsRequest request)
        {
            try
            {
                request.ValidateRequest("Department");
                // Same pattern as GetByParent: validation first, then DepartmentsLogic supplies
                // the response object that is returned directly.
                return DepartmentsLogic.GetParents(request);                
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        public ReadDepartmentListResponse ReadDepartmentList(ReadDepartmentListRequest request)
        {
            try
            {
                var response = new ReadDepartmentListResponse();

                request.ValidateRequest("Department");
                // The id list, locale and shop id are passed on as given; which departments come
                // back, and in what order, is decided by DepartmentsLogic.
                response.Departments = DepartmentsLogic.GetByIds(request.DepartmentIds, request.Locale,
                                                                 request.ShopId);

                return response;
            }
            catch (ValidationException vex)
            {
                EventLogger.LogEvent(vex);
                throw (vex.MakeValidationFaultException());
            }
            catch (Exception ex)
            {
                EventLogger.LogEvent(ex);
                throw (FaultsAssembler.MakeUnexpectedFaultException());
            }
        }

        #region Private methods
        /// <summary>
        /// Function to Create Page Url
        /// </summary>
        /// <param name="name">Page Name</param>
        /// <param name="id">Page Id</param>
        /// <param name="key">Prefix Key</param>
        /// <returns>Page Url</returns>
        private string CreatePageUrl(string name, long id, string key)
        {
            // Starts empty so a null or empty name yields an empty string instead of a URL with no
            // name before the key, such as -C42.aspx.
            var pageName = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                // note: suffix .aspx is added to make the url provider work with the shopping cart redirect
                pageName = string.Format("{0}-{1}{2}.aspx", name.RemoveNonWordCharacters(), key, id.ToString());
            }

            return pageName;
        }

        /// <summary>
        /// Function to Get Department / Category Image Url
        /// </summary>
        /// <param name="imageId">Image Id</param>
        /// <returns>Image Url</returns>
        private string GetDepartmentImageUrl(long imageId)
        {
            var imageUrl = string.Empty;
            // A new data context is opened on every call, separate from the one the calling
            // endpoint created.
            var db = new TelravexCommerceServerDataContext();
            
            // Takes the first image with the id; when none is found the URL stays empty.
            var image = db.Images.Where(i => i.ImageId == imageId).FirstOrDefault();
            if (image != null)
            {
                imageUrl = image.Url;
            }

            return imageUrl;
        }

        #endregion Private methods

        /// <summary>
        /// Returns a List of GetDepartmentTranslationByShop
        /// </summary>        
        /// <param name="shopId">Shop Id</param>
        /// <param name="localeId">Locale Id</param>
        /// <returns>List of GetDepartmentTranslationByShop</returns>
        public List<Telravex.Acs.Services.Messages.Departments.GetDepartmentTranslationByShop> GetDepartmentTranslation(long shopId, long localeId)
        {
            // No validation or catch wraps this call, so exceptions from DepartmentsLogic reach
            // the caller as they are, not as faults.
            List<DepartmentTranslation> departmentTranslations = DepartmentsLogic.GetDepartmentTranslation(shopId, localeId);
            List<Telravex.Acs.Services.Messages.Departments.GetDepartmentTranslationByShop> departmentTranslationList = new List<Telravex.Acs.Services.Messages.Departments.GetDepartmentTranslationByShop>();
            // Copies each field of every DepartmentTranslation into the message type one for one,
            // keeping the source order; an empty source gives an empty list.
            departmentTranslationList.AddRange(departmentTranslations.Select(n => new Telravex.Acs.Services.Messages.Departments.GetDepartmentTranslationByShop()
            {
                AltTag = n.AltTag,
                DepartmentId = n.DepartmentId,
                DepartmentTranslationId = n.DepartmentTranslationId,
                Description = n.Description,
                LocaleId = n.LocaleId,
                Name = n.Name,
                SeoDescription = n.SeoDescription,
                SeoKeywords = n.SeoKeywords,
                SeoTitle = n.SeoTitle,
                ShopId = n.ShopId
            }));
            return departmentTranslationList;
        }
    }
}
