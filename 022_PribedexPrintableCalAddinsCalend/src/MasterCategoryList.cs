/*
 * Builds a mailbox's category list by binding the Calendar folder's "CategoryList" user
 * configuration, loading its XML data and turning each element named "category" into a Category.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Exchange.WebServices.Data;

namespace Pribedex.PrintableCal.Addins.CalendarSources.ExchangeSource
{
    /// <summary>
    /// The categories of a mailbox, read from the "CategoryList" user configuration of its
    /// Calendar folder (needs Exchange 2010 or later).
    /// </summary>
    public class MasterCategoryList
    {
        public List<Category> Categories { get; } = new List<Category>();

        public static MasterCategoryList Bind(ExchangeService service, string mailbox)
        {
            UserConfiguration configuration = UserConfiguration.Bind(service, "CategoryList",
                new FolderId(WellKnownFolderName.Calendar, new Mailbox(mailbox)), UserConfigurationProperties.XmlData);

            // <categories ...><category name="..." color="0" .../>...</categories>
            MasterCategoryList list = new MasterCategoryList();
            XDocument document = XDocument.Load(new MemoryStream(configuration.XmlData));
            // Matching on LocalName across all descendants ignores any XML namespace and finds
            // category elements at any depth.
            foreach (XElement element in document.Descendants().Where(e => e.Name.LocalName == "category"))
            {
                // A missing name attribute gives a null Name. A missing color attribute gives -1,
                // cast to CategoryColor.
                list.Categories.Add(new Category
                {
                    Name = (string)element.Attribute("name"),
                    Color = (CategoryColor)((int?)element.Attribute("color") ?? -1)
                });
            }
            return list;
        }
    }
}
