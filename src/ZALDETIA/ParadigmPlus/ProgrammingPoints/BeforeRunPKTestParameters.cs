// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.PKTesting;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed before product-knowledge tests run.</summary>
    public class BeforeRunPKTestParameters : BaseProgrammingPointParams
    {
        public BeforeRunPKTestParameters(clsApplicationObject appObject, PkTestingClass testClass, List<PKTest> tests)
            : base(appObject)
        {
            TestClass = testClass;
            Tests = tests;
        }

        public PkTestingClass TestClass { get; private set; }
        public List<PKTest> Tests { get; private set; }
    }
}
