/*
 * Messages for recurring profiles: create and update; delete and fetch by id or by shop and name;
 * list all for a shop; list duration modifiers; and attach products to profiles or list profiles
 * by product. Every single long id in this file carries [Range(1, long.MaxValue)], which fails for
 * the default 0 when validated.
 */
namespace Telravex.Acs.Services.Messages.RecurringProfiles
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dto.RecurringProfiles;

    public class CreateRecurringProfileRequest
    {
        /// <summary>
        /// RecurringProfile has no [Required], so a request with a null profile passes validation.
        /// The update request is the same.
        /// </summary>
        public RecurringProfile RecurringProfile { get; set; }
    }

    public class CreateRecurringProfileResponse
    {
    }

    public class UpdateRecurringProfileRequest
    {
        public RecurringProfile RecurringProfile { get; set; }
    }

    public class UpdateRecurringProfileResponse
    {
    }

    public class DeleteRecurringProfileRequest
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class DeleteRecurringProfileResponse
    {
    }

    public class GetRecurringProfileRequest
    {
        [Range(1, long.MaxValue)] public long Id { get; set; }
    }

    public class GetRecurringProfileResponse
    {
        public RecurringProfile RecurringProfile { get; set; }
    }

    public class GetRecurringProfileByNameRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
    }

    public class GetRecurringProfileByNameResponse
    {
        public RecurringProfile RecurringProfile { get; set; }
    }

    public class GetAllRecurringProfilesRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
    }

    public class GetAllRecurringProfilesResponse
    {
        public List<RecurringProfile> RecurringProfiles { get; set; }
    }

    /// <summary>
    /// Takes no parameters, not even a shop. Its reply lists Dal.DurationModifier entities named
    /// through Dal rather than the imported Dto namespace.
    /// </summary>
    public class GetAllDurationModifiersRequest
    {
    }

    public class GetAllDurationModifiersResponse
    {
        public List<Dal.DurationModifier> DurationModifiers { get; set; }
    }

    public class AddProductToRecurringProfilesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
        /// <summary>
        /// RecurringProfileIds is not [Required], so it may be null or empty. Only ProductId is
        /// range-checked.
        /// </summary>
        public List<long> RecurringProfileIds { get; set; }
    }

    public class AddProductToRecurringProfilesResponse
    {
    }

    public class RemoveProductFromAllProfilesRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class RemoveProductFromAllProfilesResponse
    {
    }

    public class GetRecurringProfilesByProductIdRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetRecurringProfilesByProductIdResponse
    {
        public List<RecurringProfile> RecurringProfiles { get; set; }
    }

    /// <summary>
    /// Same shape as GetRecurringProfilesByProductIdRequest; only the type name separates the
    /// active-only lookup. Neither takes a ShopId, unlike the association request below, which
    /// needs both ShopId and ProductId.
    /// </summary>
    public class GetActiveRecurringProfilesByProductIdRequest
    {
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetActiveRecurringProfilesByProductIdResponse
    {
        public List<RecurringProfile> RecurringProfiles { get; set; }
    }

    public class GetAllRecurringProfilesByProductAssociationRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Range(1, long.MaxValue)] public long ProductId { get; set; }
    }

    public class GetAllRecurringProfilesByProductAssociationResponse
    {
        public List<RecurringProfile> RecurringProfiles { get; set; }
    }

    public class RecurringProfilesFault
    {
        /// <summary>
        /// Detail defaults to DuplicateInitialCycleDuration, value 0.
        /// </summary>
        public FaultDetail Detail { get; set; }

        public enum FaultDetail { DuplicateInitialCycleDuration, DuplicateProfile, InvalidShopCode }
    }
}
