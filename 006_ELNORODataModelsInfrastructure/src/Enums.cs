/*
 * Group kinds and a fax-type bit set, with extensions that map fax flags to a group, split a flag
 * value apart and join flags back together.
 */
namespace ELNORO.Data.Models.Infrastructure;

public static class Enums
{
    /// <summary>
    /// Only single values match: Vegetable and WineFruit both give Specialized, while a combination
    /// such as Agriculture|Seed (9) gives Unknown.
    /// </summary>
    public static GroupType ToGroupType(this FaxType faxType)
    {
        return faxType switch
        {
            FaxType.Vegetable => GroupType.Specialized,
            FaxType.WineFruit => GroupType.Specialized,
            FaxType.Agriculture => GroupType.Agriculture,
            FaxType.Seed => GroupType.Seed,
            _ => GroupType.Unknown
        };
    }

    public enum GroupType
    {
        Unknown,
        Agriculture,
        Specialized,
        Seed
    }

    [Flags]
    public enum FaxType
    {
        Unknown = 0,
        Agriculture = 1 << 0, // 1 - 0b0001
        Vegetable = 1 << 1, // 2 - 0b0010
        WineFruit = 1 << 2, // 4 - 0b0100
        Seed = 1 << 3 // 8 - 0b1000
    }

    /// <summary>
    /// Zero gives [Unknown]; otherwise each set flag is added in bit order, e.g. 5 gives
    /// [Agriculture, WineFruit]; unnamed bits such as 16 are skipped, so 16 alone gives an empty
    /// list.
    /// </summary>
    public static List<FaxType> ToList(this FaxType e)
    {
        List<FaxType> list = new();
        if (e == 0)
        {
            list.Add(FaxType.Unknown);
        }
        else
        {
            if ((e & FaxType.Agriculture) == FaxType.Agriculture)
            {
                list.Add(FaxType.Agriculture);
            }
            if ((e & FaxType.Vegetable) == FaxType.Vegetable)
            {
                list.Add(FaxType.Vegetable);
            }
            if ((e & FaxType.WineFruit) == FaxType.WineFruit)
            {
                list.Add(FaxType.WineFruit);
            }
            if ((e & FaxType.Seed) == FaxType.Seed)
            {
                list.Add(FaxType.Seed);
            }
        }
        return list;
    }

    /// <summary>
    /// ORs the flags starting from Unknown (0), so an empty sequence gives Unknown and duplicates
    /// change nothing.
    /// </summary>
    public static FaxType ToBits(this IEnumerable<FaxType> types)
    {
        return types.Aggregate(FaxType.Unknown, (current, faxType) => current | faxType);
    }
}
