using System;
using System.ComponentModel;
using System.Linq;
using nsoftware.IBizQB;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class NsoftwareTests
    {
        public static TheoryData<Type> Components => new TheoryData<Type>
        {
            typeof(Address), typeof(Objsearch), typeof(Qblists), typeof(Qbmsauthorize), typeof(Employee)
        };

        // The licence provider named on each component refuses: no licence is granted without a key.
        // (On Mono the constructors skip their own licence check, as the wrappers say.)
        [Theory]
        [MemberData(nameof(Components))]
        public void LicenceIsRefusedWithoutAKey(Type component)
        {
            using (var instance = (IComponent)Activator.CreateInstance(component))
            {
                Assert.Throws<LicenseException>(() => LicenseManager.Validate(component, instance));
            }
        }

        // Each constructor pushes every property's initial value into the engine; they match the
        // DefaultValue attributes, so the designer serialises no untouched value. (Address is left
        // out: its Aggregate is built from the fields.)
        [Theory]
        [InlineData(typeof(Objsearch))]
        [InlineData(typeof(Qblists))]
        [InlineData(typeof(Qbmsauthorize))]
        [InlineData(typeof(Employee))]
        public void ConstructorLeavesEveryPropertyAtItsDefaultValue(Type component)
        {
            using (var instance = (IComponent)Activator.CreateInstance(component))
            {
                foreach (var property in component.GetProperties().Where(p => p.GetIndexParameters().Length == 0))
                {
                    var attribute = (DefaultValueAttribute)Attribute.GetCustomAttribute(property, typeof(DefaultValueAttribute));
                    if (attribute == null) continue;
                    object value = property.GetValue(instance);
                    if (value is Enum) value = Convert.ToInt32(value);
                    Assert.True(Equals(attribute.Value, value), $"{component.Name}.{property.Name} = '{value}', default '{attribute.Value}'");
                }
            }
        }

        // Without QuickBooks (or the merchant service) the engine's error reaches the caller as the
        // component's own exception type.
        [Fact]
        public void EngineErrorsReachCallersAsTheComponentsException()
        {
            using (var search = new Objsearch())
            using (var lists = new Qblists())
            using (var employee = new Employee())
            using (var payment = new Qbmsauthorize())
            {
                Assert.Throws<IBizQBObjsearchException>(() => search.OpenQBConnection());
                Assert.Throws<IBizQBObjsearchException>(() => search.ResultId[0]);
                Assert.Throws<IBizQBQblistsException>(() => lists.Add());
                Assert.Throws<IBizQBEmployeeException>(() => employee.EarningsRate[0]);
                Assert.Throws<IBizQBQbmsauthorizeException>(() => payment.ChargeCard());
            }
        }
    }
}
