/*
 * Defines two groups of data classes for GIS files. The first mirrors the nested answer of the GIS
 * service: a ResultModel holds files, and each file holds parties, invoices with their items,
 * assessments with their items, and assets. The second holds the same data flattened into stored
 * rows, one class per level. Each stored row has its own [Key] id and repeats PageNo, FileNumber
 * and DateSaved, so any row can be found by page or file without joining. ReturnObject is a flat,
 * all-string summary of an owner and an amount.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WELVEBEX.Web.GISModels
{
    #region Answer of the GIS service
    /// <summary>
    /// Top level of a service answer: a list of files.
    /// </summary>
    public class ResultModel
    {
        /// <summary>
        /// Unlike the lists inside GISFile, this list has no initializer, so it is null until it is
        /// set.
        /// </summary>
        public List<GISFile> File { get; set; }
    }

    /// <summary>
    /// One GIS file with its four child lists; dates are nullable and the rest are nested objects.
    /// </summary>
    public class GISFile
    {
        public string FileNumber { get; set; }
        /// <summary>
        /// CreationDate and ModifiedDate are DateTime? here and in GISFileHolder, while the date
        /// fields of parties, invoices and assets are kept as strings.
        /// </summary>
        public DateTime? CreationDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// Each list starts empty, so an object built without these values can be looped over
        /// without a null check; a value explicitly set to null still replaces the empty list.
        /// </summary>
        public List<GISParty> Party { get; set; } = new List<GISParty>();
        public List<GISInvoice> Invoice { get; set; } = new List<GISInvoice>();
        public List<GISAssessment> Assessment { get; set; } = new List<GISAssessment>();
        public List<GISAsset> Asset { get; set; } = new List<GISAsset>();
    }

    /// <summary>
    /// A person or body linked to a file; every field is a string, including PartyDOB and
    /// AcquisitionDate, so dates stay in whatever text form they were given.
    /// </summary>
    public class GISParty
    {
        public string PartyGender { get; set; }
        public string PartyPhone1 { get; set; }
        public string PartyTIN { get; set; }
        public string PartyExtID { get; set; }
        public string PartyID { get; set; }
        public string PartyTitle { get; set; }
        public string PartyFirstName { get; set; }
        public string PartyLastName { get; set; }
        public string PartyMiddleName { get; set; }
        public string PartyFullName { get; set; }
        public string PartyType { get; set; }
        public string PartyDOB { get; set; }
        public string PartyNIN { get; set; }
        public string PartyPhone2 { get; set; }
        public string PartyEmail { get; set; }
        public string PartyNationality { get; set; }
        public string PartyMaritalStatus { get; set; }
        public string PartyOccupation { get; set; }
        public string ContactAddress { get; set; }
        public string PartyRelation { get; set; }
        public string AcquisitionDate { get; set; }
    }

    /// <summary>
    /// One invoice of a file, with its line items nested in Items.
    /// </summary>
    public class GISInvoice
    {
        public string InvoiceID { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        /// <summary>
        /// Nullable, so an invoice with no amount keeps null here rather than 0.
        /// </summary>
        public decimal? InvoiceAmount { get; set; }
        /// <summary>
        /// Three states are possible: true, false, or null when not given.
        /// </summary>
        public bool? isReversal { get; set; }
        public List<GISInvoiceItem> Items { get; set; } = new List<GISInvoiceItem>();
    }

    /// <summary>
    /// One line of an invoice; Year is text, not a number.
    /// </summary>
    public class GISInvoiceItem
    {
        public decimal? Amount { get; set; }
        public string RevenueHeadId { get; set; }
        public string Description { get; set; }
        public string Year { get; set; }
    }

    /// <summary>
    /// An assessment of a file; its amounts sit in LsAssessments, one entry per asset number.
    /// </summary>
    public class GISAssessment
    {
        public string AssessmentID { get; set; }
        public string AssessmentYear { get; set; }
        public List<GISAssessmentItem> LsAssessments { get; set; } = new List<GISAssessmentItem>();
    }

    /// <summary>
    /// Pairs an asset number with an amount inside an assessment.
    /// </summary>
    public class GISAssessmentItem
    {
        public string AssetNumber { get; set; }
        /// <summary>
        /// Not nullable, so a missing amount becomes 0 instead of null.
        /// </summary>
        public decimal AssessmentAmount { get; set; }
    }

    /// <summary>
    /// One asset of a file, described only by strings; counts, sizes, coordinates and the Has…
    /// flags are all text, not numbers or booleans.
    /// </summary>
    public class GISAsset
    {
        public string AssetNumber { get; set; }
        public string AssetName { get; set; }
        public string AssetType { get; set; }
        public string AssetSubType { get; set; }
        public string AssetLGA { get; set; }
        public string AssetDistrict { get; set; }
        public string AssetWard { get; set; }
        public string AssetBillingZone { get; set; }
        public string AssetSubzone { get; set; }
        public string AssetUse { get; set; }
        public string AssetPurpose { get; set; }
        public string AssetAddress { get; set; }
        public string AssetRoadName { get; set; }
        public string AssetOffStreet { get; set; }
        public string HoldingType { get; set; }
        public string AssetCofO { get; set; }
        public string TitleDocument { get; set; }
        public string SupportingDocument { get; set; }
        /// <summary>
        /// Has the same name and string type as GISParty.PartyID; nothing in these classes links
        /// the two.
        /// </summary>
        public string PartyID { get; set; }
        public string OccupierStatus { get; set; }
        public string AnyOccupants { get; set; }
        public string OccupancyType { get; set; }
        public string AssetModifiedDate { get; set; }
        public string AssetFootprintPresent { get; set; }
        public string AssetAge { get; set; }
        public string AssetCompletionYear { get; set; }
        public string AssetFurnished { get; set; }
        public string AssetSize { get; set; }
        public string AssetPerimeter { get; set; }
        public string NumberOfFloors { get; set; }
        /// <summary>
        /// Latitude and longitude are strings, so they are not checked as numbers here.
        /// </summary>
        public string AssetLatitude { get; set; }
        public string AssetLongitude { get; set; }
        public string StateOfRepair { get; set; }
        public string LevelOfCompletion { get; set; }
        public string HasGenerator { get; set; }
        public string HasSwimmingPool { get; set; }
        public string HasFence { get; set; }
        public string HasBuildings { get; set; }
        public string NumberOfBldgs { get; set; }
        public string WallMaterial { get; set; }
        public string RoofMaterial { get; set; }
        public string SewageAccess { get; set; }
        public string ElectricConnection { get; set; }
        public string WaterConnectionType { get; set; }
        public string SolidWasteCollectionType { get; set; }
    }

    /// <summary>An owner of a stored GIS file with the file's assessment total.</summary>
    public class ReturnObject
    {
        /// <summary>
        /// Every field, including AssessmentAmount and PageNo, is a string, so any sum must be
        /// turned into text before it is stored here.
        /// </summary>
        public string FileNumber { get; set; }
        public string OwnerPhoneNumber { get; set; }
        public string OwnerFullName { get; set; }
        public string PageNo { get; set; }
        public string AssessmentAmount { get; set; }
    }
    #endregion

    #region Stored GIS files
    /// <summary>
    /// One stored row per saved file, keeping only its number and dates; its children are in the
    /// classes below.
    /// </summary>
    public class GISFileHolder
    {
        /// <summary>
        /// The [Key] attribute marks this id as the table's primary key.
        /// </summary>
        [Key]
        public long GISFileHolderID { get; set; }
        /// <summary>
        /// A long number carried on each stored row; FileId appears here and on the party, invoice,
        /// assessment and asset rows.
        /// </summary>
        public long FileId { get; set; }
        /// <summary>
        /// PageNo, FileNumber and DateSaved appear on every stored class, which allows rows to be
        /// selected by the page they were saved from.
        /// </summary>
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        public DateTime? CreationDate { get; set; }
        public DateTime? ModifiedDate { get; set; }
    }

    /// <summary>
    /// A stored copy of a GISParty with the shared file fields added; its party fields match
    /// GISParty one for one.
    /// </summary>
    public class GISFileParty
    {
        [Key]
        public long GISFilePartyID { get; set; }
        public long FileId { get; set; }
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        public string PartyGender { get; set; }
        public string PartyPhone1 { get; set; }
        public string PartyTIN { get; set; }
        public string PartyExtID { get; set; }
        public string PartyID { get; set; }
        public string PartyTitle { get; set; }
        public string PartyFirstName { get; set; }
        public string PartyLastName { get; set; }
        public string PartyMiddleName { get; set; }
        public string PartyFullName { get; set; }
        public string PartyType { get; set; }
        public string PartyDOB { get; set; }
        public string PartyNIN { get; set; }
        public string PartyPhone2 { get; set; }
        public string PartyEmail { get; set; }
        public string PartyNationality { get; set; }
        public string PartyMaritalStatus { get; set; }
        public string PartyOccupation { get; set; }
        public string ContactAddress { get; set; }
        public string PartyRelation { get; set; }
        public string AcquisitionDate { get; set; }
    }

    /// <summary>
    /// A stored copy of a GISInvoice without its Items list; the items are stored separately as
    /// GISFileInvoiceItem.
    /// </summary>
    public class GISFileInvoice
    {
        [Key]
        public long GISFileInvoiceID { get; set; }
        public long FileId { get; set; }
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        public string InvoiceID { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public decimal? InvoiceAmount { get; set; }
        public bool? isReversal { get; set; }
    }

    /// <summary>
    /// A stored invoice line, linked to its invoice rather than to a file; it carries no FileId.
    /// </summary>
    public class GISFileInvoiceItem
    {
        [Key]
        public long GISFileInvoiceItemID { get; set; }
        /// <summary>
        /// Declared as a long, unlike the string InvoiceID of GISInvoice and GISFileInvoice.
        /// </summary>
        public long InvoiceID { get; set; }
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        public decimal? Amount { get; set; }
        public string RevenueHeadId { get; set; }
        public string Description { get; set; }
        public string Year { get; set; }
    }

    /// <summary>
    /// A stored assessment without its items; the items are stored separately as
    /// GISFileAssessmentItem.
    /// </summary>
    public class GISFileAssessment
    {
        [Key]
        public long GISFileAssessmentID { get; set; }
        public long FileId { get; set; }
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        public string AssessmentID { get; set; }
        public string AssessmentYear { get; set; }
    }

    /// <summary>
    /// A stored assessment item; it has no FileId and points back only through AssessmentID and
    /// FileNumber.
    /// </summary>
    public class GISFileAssessmentItem
    {
        [Key]
        public long GISFileAssessmentItemID { get; set; }
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        /// <summary>
        /// A string that matches the type of GISFileAssessment.AssessmentID.
        /// </summary>
        public string AssessmentID { get; set; }
        public string AssetNumber { get; set; }
        /// <summary>
        /// Non-nullable like its source in GISAssessmentItem, so it defaults to 0 when not set.
        /// </summary>
        public decimal AssessmentAmount { get; set; }
    }

    /// <summary>
    /// A stored copy of a GISAsset with the shared file fields added; like the source, all asset
    /// details are strings.
    /// </summary>
    public class GISFileAsset
    {
        [Key]
        public long GISFileAssetID { get; set; }
        public long FileId { get; set; }
        public string PageNo { get; set; }
        public string FileNumber { get; set; }
        public DateTime? DateSaved { get; set; }
        public string AssetNumber { get; set; }
        public string AssetName { get; set; }
        public string AssetType { get; set; }
        public string AssetSubType { get; set; }
        public string AssetLGA { get; set; }
        public string AssetDistrict { get; set; }
        public string AssetWard { get; set; }
        public string AssetBillingZone { get; set; }
        public string AssetSubzone { get; set; }
        public string AssetUse { get; set; }
        public string AssetPurpose { get; set; }
        public string AssetAddress { get; set; }
        public string AssetRoadName { get; set; }
        public string AssetOffStreet { get; set; }
        public string HoldingType { get; set; }
        public string AssetCofO { get; set; }
        public string TitleDocument { get; set; }
        public string SupportingDocument { get; set; }
        /// <summary>
        /// Kept as the string from GISAsset; it is not a foreign key to GISFileParty in this code.
        /// </summary>
        public string PartyID { get; set; }
        public string OccupierStatus { get; set; }
        public string AnyOccupants { get; set; }
        public string OccupancyType { get; set; }
        public string AssetModifiedDate { get; set; }
        public string AssetFootprintPresent { get; set; }
        public string AssetAge { get; set; }
        public string AssetCompletionYear { get; set; }
        public string AssetFurnished { get; set; }
        public string AssetSize { get; set; }
        public string AssetPerimeter { get; set; }
        public string NumberOfFloors { get; set; }
        public string AssetLatitude { get; set; }
        public string AssetLongitude { get; set; }
        public string StateOfRepair { get; set; }
        public string LevelOfCompletion { get; set; }
        public string HasGenerator { get; set; }
        public string HasSwimmingPool { get; set; }
        public string HasFence { get; set; }
        public string HasBuildings { get; set; }
        public string NumberOfBldgs { get; set; }
        public string WallMaterial { get; set; }
        public string RoofMaterial { get; set; }
        public string SewageAccess { get; set; }
        public string ElectricConnection { get; set; }
        public string WaterConnectionType { get; set; }
        public string SolidWasteCollectionType { get; set; }
    }
    #endregion
}
