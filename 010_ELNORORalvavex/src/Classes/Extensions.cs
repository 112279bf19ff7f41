/*
 * Converts between the app's invoice-scan data shapes and builds the HTML page shown in web views.
 * FileToSortDocument stores a picked file's full bytes in the repository's temporary cache under a
 * new Guid and keeps only a thumbnail. SortDocumentDataToSubmitDocument later reads the bytes back
 * by that Guid, so the cache entry must still exist when a submission is built. AddHtmlBody wraps
 * a body fragment in a full page whose colors come from application resources and whose extra CSS
 * comes from the caller or a preset chosen by type.
 */
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

using System.Reflection;
using System.Text;

using ELNORO.Data.Models.Ralvavex.InvoiceScan.Scan;
using ELNORO.Ralvavex.Models.Cache;
using ELNORO.Ralvavex.Models.InvoiceScan;
using ELNORO.Ralvavex.Services.Partial_Methods;
using ELNORO.Ralvavex.Services.Repository;

namespace ELNORO.Ralvavex.Classes
{
    public static class Extensions
    {
        /// <summary>
        /// Builds the submission payload. Card number and token are passed through, and the process
        /// id comes from the wrapped scan data. The channel is Android on Android and iOS on every
        /// other platform. The documents are read from the temporary cache, so each Id must have
        /// been saved there first.
        /// </summary>
        public static InvoiceScanData InvoiceScanGuiDataWithDocumentsToSubmitData(this InvoiceScanGuiDataWithDocuments data, IRepository repository, string cardNum, string token)
        {
            return new InvoiceScanData
            {
                CardNum = cardNum,
                TokenString = token,
                Channel = DeviceInfo.Platform == DevicePlatform.Android ? Data.Models.Ralvavex.InvoiceScan.Scan.Enums.Channel.Android : Data.Models.Ralvavex.InvoiceScan.Scan.Enums.Channel.iOS,
                ProcessId = data.InvoiceScanData.ProcessId,
                Documents = SortDocumentDataToSubmitDocument(data.Documents, repository)
            };
        }
            
        /// <summary>
        /// Looks up each entry's full bytes in the temporary cache by Id and pairs them with the
        /// entry's MIME type and Order. The result keeps the input list's sequence. Order is
        /// copied, not recomputed, so a new on-screen order reaches the payload only if Order was
        /// changed on the entries.
        /// </summary>
        public static List<DocumentData> SortDocumentDataToSubmitDocument(this List<SortDocumentData> data, IRepository repository)
        {
            var documents = new List<DocumentData>();

            foreach (var document in data)
            {
                var cacheData = repository.GetInvoiceScanDocumentTempCacheData(document.Id);

                documents.Add(new DocumentData
                {
                    Data = cacheData.Data,
                    MimeType = document.MimeType,
                    Order = document.Order
                });
            }

            return documents;
        }

        /// <summary>
        /// Rebuilds sort entries from cached document records, copying Id, MIME type, Order and
        /// thumbnail; Size is not set here. The page label comes from the zero-based Order, so
        /// Order 0 gives "Seite 1" and Order 4 gives "Seite 5".
        /// </summary>
        public static List<SortDocumentData> DocumentCacheDataToSortDocumentData(this List<DocumentCacheData> data)
        {
            var documents = new List<SortDocumentData>();

            foreach (var document in data)
            {
                documents.Add(new SortDocumentData
                {
                    Id = document.Id,
                    MimeType = document.MimeType,
                    Order = document.Order,
                    Page = $"Seite {document.Order +1}",
                    ThumbData = document.Thumb,
                });
            }

            return documents;
        }

        /// <summary>
        /// Turns a picked file at zero-based position index into a sort entry. The fresh Guid
        /// becomes the entry's Id and is its only link back to the cached original bytes.
        /// </summary>
        public static SortDocumentData FileToSortDocument(this InvoiceFile file, int index, IRepository repository)
        {
            var imageResizerService = new ImageResizerService();
            var document = new SortDocumentData();
            byte[] data = null;
            var documentGuid = Guid.NewGuid();
            var actual = file.Data;

            // Saved before any thumbnail work, so the cache holds the untouched file bytes that a
            // later submission sends.
            repository.SaveInvoiceScanDocumentTempCacheData(new DocumentTempCacheData { Data = actual, Id = documentGuid });

            // Compared in lower case, so a content type such as "Application/PDF" also matches.
            // PDF bytes are not an image, so the thumbnail is taken from an image embedded in the
            // assembly instead.
            if (file.ContentType.ToLower().Equals("application/pdf"))
            {
                using (Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("ELNORO.Ralvavex.Resources.Images.pdf_vorschau.png"))
                {
                    if (stream != null)
                    {
                        using (var reader = new BinaryReader(stream))
                        {
                            data = reader.ReadBytes((int)stream.Length);
                        };
                    }
                }
            }
            else
            {
                data = file.Data;
            }

            document.Id = documentGuid;
            // Size is the length of the original file, not of the thumbnail or preview image, so
            // for a PDF it is the PDF's byte count.
            document.Size = actual.Length;
            document.ThumbData = imageResizerService.ResizeImage(data, 150, 50);
            document.MimeType = file.ContentType;
            document.Order = index;
            document.Page = $"Seite {index + 1}";

            return document;
        }

        /// <summary>
        /// Encodes the text as UTF-8 before Base64. For example, "ab" becomes bytes 0x61 0x62 and
        /// then "YWI=", and a non-ASCII character takes several bytes.
        /// </summary>
        public static string Base64Encode(this string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Reads the bytes of an image file packaged with the app.
        /// </summary>
        public static async Task<byte[]> ToResourceImageByteArray(this string imageName)
        {
            // The package stream is copied into a MemoryStream so its complete content can be
            // returned as one array. Both streams are disposed asynchronously when the method
            // leaves.
            await using var stream = await FileSystem.OpenAppPackageFileAsync(imageName);
            await using (var memoryStream = new MemoryStream())
            {
                await stream.CopyToAsync(memoryStream);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Normalizes the text with EncodeToUtf8 and then wraps it. A null value becomes an empty
        /// string there, and AddHtmlBody returns "" for an empty body, so null in gives "" out.
        /// </summary>
        public static string AddHtmlBodyUtf8(this string? value, string? css = null, int type = 0)
        {
            return AddHtmlBody(EncodeToUtf8(value), css, type);
        }

        /// <summary>
        /// Turns the string into bytes with Encoding.Default and decodes those bytes as UTF-8. Null
        /// is treated as an empty string, so this never returns null.
        /// </summary>
        public static string EncodeToUtf8(this string value)
        {
            byte[] stringBytes = Encoding.Default.GetBytes(value ?? string.Empty);
            return Encoding.UTF8.GetString(stringBytes);
        }

        /// <summary>
        /// Styles are written in a fixed order: base rules with the resolved colors, then the
        /// dark-theme overrides, then cssData last, so for rules of equal specificity the chosen
        /// CSS wins. A non-blank css argument replaces the presets entirely. Otherwise type 1 and
        /// type 2 pick built-in stylesheets, and any other type adds none.
        /// </summary>
        public static string AddHtmlBody(this string? value, string? css, int type = 0)
        {
            var html = "";
            var body = "";
            var cssData = "";            
            
            if (value != null)
            {
                body = value;
            }

            // Each color is looked up by key in the application's resources. The given hex value
            // is used when there is no running application or the key is missing.
            var colorTextDefault = GetColorFromResource("PrimaryColor", "#10384f");
            var colorTextDark = GetColorFromResource("PrimaryColorDark", "#FFFFFF");
            var colorWelvaZo = GetColorFromResource("WelvaZoColor", "#D30F4B");
            var colorBackDefault = GetColorFromResource("BackgroundColor", "#FFFFFF");
            var colorBackDark = GetColorFromResource("BackgroundColorDark", "#000000");
            var colorHeaderDefault = GetColorFromResource("GroupHeaderBackgroundColor", "#F6F6F6");
            var colorHeaderDark = GetColorFromResource("GroupHeaderBackgroundColorDark", "#2C2C2E");
            var darkTextAddOn = "";

            if (!string.IsNullOrWhiteSpace(css))
            {
                cssData = css;
            }
            else
            {
                if (type == 1)
                {
                    cssData =
                        @"
			body {
				padding: 20px;
			}
			h1.header {
				font-size: 21px;
				font-weight: 400;
			}
			h4.overhead {
				font-size: 13px;
				color: #D30F4B;
				margin-bottom: 12px;
			}
			img.teaser-img {
				display: block;
				width: 100%;
			}
			.img-responsive {
				width: 100% !important;
				height: auto !important;
			}
            .btn {
                color: #fff;
                background-color: #D30F4B;
                outline: none;
                padding: 8px 25px;
                border: 1px solid #D30F4B;
                border-radius: 6px;
                font-family: sans-serif;
                font-size: 17px;
				display: inline-block;
				text-decoration: none;
            }
            .btn:hover, .btn:focus, .btn:active  {
                background-color: #FF3162;
                border-color: #FF3162;
            }
            a.btn:link,
            a.btn:visited,
            a.btn:hover,
            a.btn:focus,
            a.btn:active {
                    color: #fff;
            }
			.btn-container {
				text-align: center;
                margin-top:40px;
                margin-bottom:30px;
			}
            .link-container {
	            margin-top:30px;
                margin-bottom:30px;
			}
            div.link-container + div.btn-container {
                margin-top:30px;
                margin-bottom:30px;
            }
            .part-header {
				font-size: 22px;
				font-weight: 400;
				margin-bottom: 12px;
				margin-top: 20px;
			}
			.image-name {
				margin-top: 3px;
				margin-bottom: 30px;
				font-size: 14px;
			}
			.video-list-button {
				display: block;
			    border: 1px solid #B5134E;
			    padding: 10px;
			    color: #B5134E;
			    text-decoration: none;
			    text-align: center;
			}
			hr.separator {
				height: 1px;
			    padding: 0;
			    background-color: #888;
			    border: none;
				margin: 20px 0;
			}
			hr.separator.light {
				background-color: #999;
			}
			.video-name {
				margin-top: 15px;
				font-weight: 600;
			}
			.video-image-container {
				position: relative;
			}
			.play-button {
				position: absolute;
			    width: 20%;
			    min-width: 100px;
				left: 50%;
			    transform: translate(-50%, -50%);
			    top: 50%;
			    background-color: transparent;
			}
			.video-date {
				float: left;
				font-size: 14px;
			}
			.video-duration {
				float: right;
				font-size: 14px;
			}
			.video-description {
				clear: both;
				font-size: 16px;
				margin-bottom: 40px;
			}
			.news-downloads {
				display: flex;
				justify-content: space-between;
				align-items: flex-start;
				padding: 6px 18px;
			}
			.news-downloads > svg {
				width: 40px;
				flex-grow: 0;
				display: inline-block;
				margin: 0 12px;
				align-self: center;
			}
			.news-downloads-name {
				display: inline-block;
				margin-bottom: 6px;
				font-weight: 600;
			}
			.news-downloads-description {
				display: inline-block;
			}
			.news-overhead-container {
				display: flex;
			    align-items: center;
			}
			.news-overhead-container > img {
				width: 22px;
			    height: 14.14px;
			    display: inline-block;
			    margin-right: 8px;
			    flex-grow: 0;
			}
			.news-overhead-container> overhead {
				flex-grow: 1;
			}";
                }
                else if (type == 2)
                {
                    cssData =
                        @"
			body {
				padding: 20px;
			}
				h1 {
				font-size: 19px;
				font-weight: 400;
			}
			h2 {
				font-size: 15px;
				color: #D30F4B;
				margin-bottom: 12px;
			}
			
			ul {
                list-style-type: none;				
                margin-left: 0px;
                padding-left: 0px;
			}
			li {
				padding-bottom: 5px 
			}
           ";
                }
            }

            // Only an explicitly dark requested theme adds the override block; a null
            // Application.Current or any other theme keeps the default colors. The block follows
            // the default rules, so its * and th rules take precedence.
            if (Application.Current is {RequestedTheme: AppTheme.Dark})
            {
                darkTextAddOn = $@"                * {{
                    font-family: sans-serif;
                    color: {colorTextDark};
                    background-color: {colorBackDark};
                }}
                th {{
                    background-color: {colorHeaderDark};
                    font-weight: bold;
                    padding: 4px;
                }}";
            }

            // An empty body produces no page at all: html stays "" and is returned, rather than a
            // document with an empty body.
            if (!string.IsNullOrEmpty(body))
            {
                html = $@"  <!DOCTYPE html>
  <html lang=""en"">
        <head>
        <meta name=""viewport"" content=""width=device-width; height=device-height; initial-scale=1.0; maximum-scale=1.0; user-scalable=0;""/>
        <meta charset=""utf-8"">
        <style>
          body {{
                margin: 0;
                padding: 0;
                font-size: 16px;
                -webkit-text-size-adjust: none;
          }}
          * {{
                font-family: sans-serif;
                color: {colorTextDefault};
                background-color: {colorBackDefault}
            }}
        h1 {{
                font-size: 16px;
                margin-top: 10px;
                font-weight: bold;
        }}
        h2 {{
                font-size: 15px;
                margin-top: 8px;
                font-weight: bold;
        }}
        h3 {{
                font-size: 15px;
                margin-top: 6px;
        }}
        th {{
                background-color: {colorHeaderDefault};
                font-weight: bold;
                padding: 4px;
            }}
        td {{
                padding: 4px 2px;
            }}
        a:link,
        a:visited,
        a:hover,
        a:focus,
        a:active {{
                color: {colorWelvaZo};
            }}
        {darkTextAddOn}
        {cssData}

        </style>
    </head>
    <body>
        {body}
    </body>
</html>";
            }

            return html;
        }

        /// <summary>
        /// Starts from the parsed fallback and replaces it only when a current application has the
        /// key. The found value is cast to Color, so a resource of another type under that key
        /// throws InvalidCastException. The result is returned as a hex string for CSS.
        /// </summary>
        public static string GetColorFromResource(string key, string fallback)
        {
            var color = Color.FromArgb(fallback);
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var outColor))
                color = (Color)outColor;

            return color.ToHex();
        }
    }
}
