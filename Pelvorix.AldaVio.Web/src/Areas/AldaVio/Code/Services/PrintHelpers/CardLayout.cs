/*
 * Builds one printable card as a MigraDoc table appended to the given section. The card has three
 * equal columns, a tall title row that spans all columns and reads "#id - title", and a short
 * bottom row with three centered values. CreateCardLayout defines the columns first, then adds the
 * title row, then the bottom row. Because both rows have fixed heights, every card has the same
 * size, and the public CardHeight and CardWidth constants report that size in centimeters.
 */
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;

namespace Pelvorix.AldaVio.Web.Areas.AldaVio.Code.Services.PrintHelpers
{
    public class CardLayout
    {
        private const double FirstColumnWidth = 4.2, SecondColumnWidth = 4.2, ThirdColumnWidth = 4.2;
        private const double FirstRowHeight = 7, SecondRowHeight = 1.6;

        /// <summary>
        /// CardHeight is 7 + 1.6 = 8.6 cm. Both sums come from the same constants used for the rows
        /// and columns below, so changing any of those constants changes the reported card size
        /// too.
        /// </summary>
        public const double CardHeight = FirstRowHeight + SecondRowHeight, CardWidth = FirstColumnWidth + SecondColumnWidth + ThirdColumnWidth; // 12.6

        public static Table CreateCardLayout(Section section, CardFields cardFields)
        {
            var table = section.AddTable();
            table.Borders.Color = Colors.Black;

            // The columns must be defined before AddRow, because MigraDoc creates each row's cells
            // from the existing columns. Rows then stack in call order, so the title row comes
            // first and the bottom row second.
            DefineTableColumns(table);
            AddTitleRow(table, cardFields);
            AddBottomRow(table, cardFields);

            return table;
        }

        private static void DefineTableColumns(Table table)
        {
            table.AddColumn(Unit.FromCentimeter(FirstColumnWidth));
            table.AddColumn(Unit.FromCentimeter(SecondColumnWidth));
            table.AddColumn(Unit.FromCentimeter(ThirdColumnWidth));
        }

        private static void AddTitleRow(Table table, CardFields cardFields)
        {
            var titleRow = table.AddRow();
            var title = string.Format("#{0} - {1}", cardFields.Id, cardFields.Title);

            titleRow.Cells[0].AddParagraph(title);

            // MergeRight = 2 joins cell 0 with the two cells to its right, so the title spans the
            // full card width.
            titleRow.Cells[0].MergeRight = 2;
            titleRow.Height = Unit.FromCentimeter(FirstRowHeight);
            // Exactly holds the row at 7 cm however long the title is, so a long title cannot make
            // this card taller than the others.
            titleRow.HeightRule = RowHeightRule.Exactly;
        }

        private static void AddBottomRow(Table table, CardFields cardFields)
        {
            var bottomRow = table.AddRow();
            bottomRow.HeightRule = RowHeightRule.Exactly;
            bottomRow.Height = Unit.FromCentimeter(SecondRowHeight);
            bottomRow.VerticalAlignment = VerticalAlignment.Center;
            bottomRow.Format.Alignment = ParagraphAlignment.Center;

            bottomRow[0].AddParagraph(cardFields.BottomLeftCorner);
            bottomRow[1].AddParagraph(cardFields.WorkItemType);
            bottomRow[2].AddParagraph(cardFields.BottomRightCorner);
        }
    }
}
