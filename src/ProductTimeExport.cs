using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SQLite;
using SellaZo.Models.DB;

/// <summary>
/// Writes the products' timing figures to a tab-separated text file for balancing: one line per
/// product in id order with its category, boutique, unlock level, order time, quantity and
/// customers per hour. The file name is taken relative to the working directory, like the other
/// balancing exports, and an existing file is overwritten.
/// </summary>
public class ProductTimeExport
{
    SQLiteConnection connection;
    string fileName;
    IDictionary<int, Product> products;

    public ProductTimeExport(SQLiteConnection connection, string fileName, IDictionary<int, Product> products)
    {
        this.connection = connection;
        this.fileName = fileName;
        this.products = products;
    }

    public void Export()
    {
        var categories = connection.Table<Category>().ToDictionary(x => x.CategoryId);

        var text = new StringBuilder();
        text.AppendLine("product_id\tname\tcategory\tboutique_id\tunlock_level\torder_time\tquantity\tcustomers_per_hour");
        foreach (var product in products.Values.OrderBy(x => x.ProductId))
        {
            Category category;
            string categoryName = categories.TryGetValue(product.CategoryId, out category) ? category.DisplayName : string.Empty;
            text.AppendLine(string.Join("\t", new string[] {
                product.ProductId.ToString(), product.Name, categoryName, product.BoutiqueId.ToString(), product.UnlockLevel.ToString(),
                product.OrderTime.ToString(), product.Quantity.ToString(), product.CustomersPerHour.ToString() }));
        }

        System.IO.File.WriteAllText(fileName, text.ToString());
    }
}
