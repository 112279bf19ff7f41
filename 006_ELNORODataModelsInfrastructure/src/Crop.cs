/*
 * Crop node in a tree, where ParentId and Parent point upward and ChildCrops point downward,
 * carrying relevance flags and codes for each crop.
 */
namespace ELNORO.Data.Models.Infrastructure;

public class Crop
{
    public int Id { get; set; }
    public int? ParentId { get; set; }
    public int CropId { get; set; }
    public string? Name { get; set; }
    public bool PimAssignable { get; set; }
    public bool DiagnosisRelevant { get; set; }
    public bool SeetsRelevant { get; set; }
    public bool ProductRelevant { get; set; }
    public bool CropPageRelevant { get; set; }
    /// <summary>
    /// Plain int, so using the Enums.FaxType helpers such as ToList needs a cast to that flags
    /// enum.
    /// </summary>
    public int FaxType { get; set; }
    public bool IsInBasicList { get; set; }
    public string? EfficiencyName { get; set; }
    public int MailType { get; set; }
    public string? EppoCode { get; set; }
    public string? ImageUrl { get; set; }
    public List<Crop>? ChildCrops { get; set; }
    public Crop? Parent { get; set; }
}
