/*
 * Request and response shapes for carrier create, update, delete and lookup calls, plus a fault
 * type whose enum names the failure. Attributes mark the fields a validator checks: ids must be at
 * least 1 and names must be present. The attributes only take effect when some caller validates
 * the object.
 */
namespace Telravex.Acs.Services.Messages.Carriers
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using Telravex.Acs.Dal;

    public class CreateCarrierRequest
    {
        [Range(1, long.MaxValue)] public long ShopId { get; set; }
        [Required] public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class CreateCarrierResponse
    {
        public long CarrierId { get; set; }
    }

    public class UpdateCarrierRequest
    {
        [Range(1, long.MaxValue)] public long CarrierId { get; set; }
        [Required] public string Name { get; set; }
        public bool IsActive { get; set; }
    }

    public class UpdateCarrierResponse
    {
    }

    public class DeleteCarrierRequest
    {
        [Range(1, long.MaxValue)] public long CarrierId { get; set; }
    }

    public class DeleteCarrierResponse
    {
    }

    public class GetCarrierRequest
    {
        [Range(1, long.MaxValue)] public long CarrierId { get; set; }
    }

    public class GetCarrierResponse
    {
        public Carrier Carrier { get; set; }
    }

    public class GetCarriersRequest
    {
        /// <summary>
        /// This field has no Range attribute, unlike the other id fields here, so a ShopId of 0
        /// passes validation.
        /// </summary>
        public long ShopId { get; set; }
    }

    public class GetCarriersResponse
    {
        public List<Carrier> Carriers { get; set; }
    }

    public class CarrierFault
    {
        public FaultDetail Detail { get; set; }

        /// <summary>
        /// If Detail is never set, it holds CarrierNotFound, because enum fields default to their 0
        /// member.
        /// </summary>
        public enum FaultDetail { CarrierNotFound, ObjectToUpdateNotFound, ShopNotFound }
    }
}
