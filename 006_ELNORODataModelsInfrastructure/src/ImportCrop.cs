/*
 * Crop-like record carrying Crop's scalar fields plus SeedsRelevant, but with no Parent reference,
 * so its hierarchy is read downward through ChildCrops.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class ImportCrop
{
    public int Id { get; set; }
    public int? ParentId { get; set; }
    public int CropId { get; set; }
    public string? Name { get; set; }
    public bool PimAssignable { get; set; }
    public bool SeetsRelevant { get; set; }
    /// <summary>
    /// Plain int like Crop.FaxType; cast to Enums.FaxType to use its flag helpers.
    /// </summary>
    public int FaxType { get; set; }
    public bool IsInBasicList { get; set; }
    public string? EfficiencyName { get; set; }
    public int MailType { get; set; }
    public string? EppoCode { get; set; }
    public string? ImageUrl { get; set; }
    public bool DiagnosisRelevant { get; set; }
    public bool SeedsRelevant { get; set; }
    public bool ProductRelevant { get; set; }
    public bool CropPageRelevant { get; set; }
    public List<ImportCrop>? ChildCrops { get; set; }
}
