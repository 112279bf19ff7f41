/*
 * One text part of a stored regional message, with content and media kept as strings and an Order
 * value; MessageId is nullable, so a part need not point to a message.
 */
namespace ELNORO.Data.Models.RegionalService;

public class LastRegionalMessageText
{
    public int Id { get; set; }

    public string? Content { get; set; }

    public string? Videos { get; set; }

    public string? Attachments { get; set; }

    public string? ImageGallery { get; set; }

    public int? MessageId { get; set; }

    public int Order { get; set; }
}
