namespace Pelvorix.AldaVio.Core.Tfs
{
    /// <summary>
    /// A condition on one field, e.g. [System.Id] in a range, written into a query as
    /// "[field] operator value".
    /// </summary>
    public class FieldValueConstraint
    {
        public FieldValueConstraint()
        {
        }

        public FieldValueConstraint(string fieldName, Operator op, object value)
        {
            FieldName = fieldName;
            Operator = op;
            Value = value;
        }

        public string FieldName { get; set; }

        public Operator Operator { get; set; }

        public object Value { get; set; }
    }
}
