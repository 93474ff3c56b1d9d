using System;
using System.Collections.Generic;
using Pelvorix.Licensing;
using Xunit;

namespace Pelvorix.AldaVio.Tests.Licensing
{
    public class SerializerTests
    {
        /// <summary>
        /// Serializes and deserializes with the factory picked by product name. The cast only holds
        /// if that factory's serializer returns the same license type.
        /// </summary>
        private static T RoundTrip<T>(string product, T license) where T : ILicense
        {
            ISerializer serializer = ProjectSerializerFactory.CreateSerializerFactory(product).New();
            return (T)serializer.Deserialize(serializer.Serialize(license));
        }

        [Fact]
        public void AldaVio4ProductLicenseKeepsItsFeatures()
        {
            var license = new Pelvorix.Licensing.AldaVio4.ProductLicense
            {
                HolderName = "Holder",
                Features = new List<Pelvorix.Licensing.AldaVio4.FeatureLicense>
                {
                    new Pelvorix.Licensing.AldaVio4.FeatureLicense
                    {
                        Id = Pelvorix.Licensing.AldaVio4.FeatureConstants.ProductBacklog,
                        LicenseType = Pelvorix.Licensing.AldaVio4.LicenseType.Commercial,
                        CreationDate = new DateTime(2026, 1, 2),
                        ExpiryDate = new DateTime(2027, 1, 2),
                        Users = 5
                    }
                }
            };

            // The lower-case name still picks the AldaVio4 factory.
            var back = RoundTrip("aldavio4", license);

            Assert.Equal("Holder", back.HolderName);
            var feature = Assert.Single(back.Features);
            Assert.Equal(Pelvorix.Licensing.AldaVio4.FeatureConstants.ProductBacklog, feature.Id);
            Assert.Equal(Pelvorix.Licensing.AldaVio4.LicenseType.Commercial, feature.LicenseType);
            Assert.Equal(new DateTime(2027, 1, 2), feature.ExpiryDate);
            Assert.Equal(5, feature.Users);
        }

        [Fact]
        public void AldaVioLicenseKeepsItsFields()
        {
            var back = RoundTrip("ALDAVIO", new Pelvorix.Licensing.AldaVio.License
            {
                HolderName = "Holder",
                Edition = Pelvorix.Licensing.AldaVio.Edition.Enterprise,
                LicenseType = Pelvorix.Licensing.AldaVio.LicenseType.Evaluation,
                ExpiryDate = new DateTime(2027, 3, 4),
                Users = 7
            });

            Assert.Equal("Holder", back.HolderName);
            Assert.Equal(Pelvorix.Licensing.AldaVio.Edition.Enterprise, back.Edition);
            Assert.Equal(Pelvorix.Licensing.AldaVio.LicenseType.Evaluation, back.LicenseType);
            Assert.Equal(new DateTime(2027, 3, 4), back.ExpiryDate);
            // An unset SupportExpiryDate comes back null, not as a default date.
            Assert.Null(back.SupportExpiryDate);
            Assert.Equal(7, back.Users);
        }

        [Fact]
        public void TaliaLicenseKeepsItsFields()
        {
            var back = RoundTrip("Talia", new Pelvorix.Licensing.Talia.License
            {
                HolderName = "Holder",
                LicenseType = Pelvorix.Licensing.Talia.LicenseType.Academic,
                SupportExpiryDate = new DateTime(2028, 5, 6),
                Users = 3
            });

            Assert.Equal("Holder", back.HolderName);
            Assert.Equal(Pelvorix.Licensing.Talia.LicenseType.Academic, back.LicenseType);
            // For Talia it is ExpiryDate that stays null when unset.
            Assert.Null(back.ExpiryDate);
            Assert.Equal(new DateTime(2028, 5, 6), back.SupportExpiryDate);
            Assert.Equal(3, back.Users);
        }

        [Fact]
        public void FactoryIsPickedByNameIgnoringCaseAndUnknownNamesAreRefused()
        {
            Assert.IsType<Pelvorix.Licensing.Talia.SerializerFactory>(ProjectSerializerFactory.CreateSerializerFactory("tALIA"));
            Assert.IsType<Pelvorix.Licensing.AldaVio.SerializerFactory>(ProjectSerializerFactory.CreateSerializerFactory("aldavio"));
            Assert.IsType<Pelvorix.Licensing.AldaVio4.SerializerFactory>(ProjectSerializerFactory.CreateSerializerFactory("AldaVio4"));
            // Assert.Throws matches the exact type, so unknown names must throw plain Exception,
            // not a subclass.
            Assert.Throws<Exception>(() => ProjectSerializerFactory.CreateSerializerFactory("Other"));
            // A null name is refused the same way as an unknown one.
            Assert.Throws<Exception>(() => ProjectSerializerFactory.CreateSerializerFactory((string)null));
        }
    }
}
