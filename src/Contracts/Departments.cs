/*
 * WCF contract for departments: CreateDepartmentWithId, an active search, parent and child
 * lookups, a list read and translations by shop.
 */
namespace Telravex.Acs.Services
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using Telravex.Acs.EntityServices;
    using Telravex.Acs.Services.Messages.Departments;

    [ServiceContract(Namespace = Namespaces.EntityServices)]
    public interface IDepartmentService
    {
        [OperationContract] CreateDepartmentWithIdResponse CreateDepartmentWithId(CreateDepartmentWithIdRequest request);
        [OperationContract] GetActiveDepartmentsBySearchResponse GetActiveDepartmentsBySearch(GetActiveDepartmentsBySearchRequest request);
        [OperationContract] GetByParentResponse GetByParent(GetByParentRequest request);
        [OperationContract] GetParentsResponse GetParents(GetParentsRequest request);
        [OperationContract] ReadDepartmentListResponse ReadDepartmentList(ReadDepartmentListRequest request);
        /// <summary>
        /// Unlike the other operations, this one takes shopId and localeId as bare parameters and
        /// returns a list directly. WCF wraps both values in its request body, so adding a
        /// parameter changes the message shape.
        /// </summary>
        [OperationContract] List<GetDepartmentTranslationByShop> GetDepartmentTranslation(long shopId, long localeId);
    }
}
