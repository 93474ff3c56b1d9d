/*
 * Picks the serializer factory for a product, given either a ProductType or its name as text. A
 * name is first turned into a ProductType, then the switch builds that product's factory, whose
 * New method yields the serializer.
 */
using System;

namespace Pelvorix.Licensing
{
    /// <summary>
    /// a static factory for project licensing serializer factory
    /// </summary>
    public class ProjectSerializerFactory
    {
        public static ISerializerFactory CreateSerializerFactory(string typeName)
        {
            // Throws for an unknown name before any factory is built.
            ProductType type = ConvertToGeneratorType(typeName);
            return CreateSerializerFactory(type);
        }

        public static ISerializerFactory CreateSerializerFactory(ProductType type)
        {
            switch (type)
            {
                case ProductType.Talia:
                    return new Pelvorix.Licensing.Talia.SerializerFactory();
                case ProductType.AldaVio:
                    return new Pelvorix.Licensing.AldaVio.SerializerFactory();
                case ProductType.AldaVio4:
                    return new Pelvorix.Licensing.AldaVio4.SerializerFactory();

                // default serializer factory is Talia
                default:
                    // Reached only for a ProductType value outside the three named ones, such as
                    // an integer cast to the enum.
                    return new Pelvorix.Licensing.Talia.SerializerFactory();
            }
        }

        private static ProductType ConvertToGeneratorType(string type)
        {

            // Upper-casing both sides makes the match case-insensitive: "aldavio4" becomes
            // "ALDAVIO4" and picks AldaVio4. A null name becomes an empty string, which matches no
            // member and falls through to the exception.
            string productTypeText = type == null ? string.Empty : type.ToUpper();

            if (ProductType.Talia.ToString().ToUpper().Equals(productTypeText))
                return ProductType.Talia;
            else if (ProductType.AldaVio.ToString().ToUpper().Equals(productTypeText))
                return ProductType.AldaVio;
            else if (ProductType.AldaVio4.ToString().ToUpper().Equals(productTypeText))
                return ProductType.AldaVio4;
            else throw new Exception("Unknown project type : " + type + ". Allowed values are : 'Talia' or 'AldaVio'");
        }
    }
}
