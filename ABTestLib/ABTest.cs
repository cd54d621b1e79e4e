/*
 * Defines an A/B test over query expressions and decides which group a case belongs to. Evaluate
 * first checks TestTarget against a broker. It then either matches the two group targets or, when
 * one is missing, draws Control or Treatment from CategoricalSampler using the split kept in one
 * probability field. The same state can be written and read back three ways: as an XML element, as
 * a BinaryFormatter blob read through a type-restricting binder, or through the ISerializable pair
 * of GetObjectData and the protected constructor, whose key names must agree.
 */
using System;
using System.Collections.Generic;
using ApplicationQuery.Broker;
using ApplicationQuery.Expressions;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ABTestLib
{
    [Serializable]
    public class ABTest : ISerializable
    {
        /// <summary>
        /// Holds the treatment-group probability. The control probability is never stored and is
        /// always read as 1 minus this value, so the two shares always add up to 1.
        /// </summary>
        private double _probability = 1;

        /// <summary>
        /// Defaults: a target that matches every case (AlwaysTrue), no group targets so assignment
        /// is Random, an even 0.5/0.5 split, and a start of today with no end. The deserialization
        /// constructor chains here, so these values remain for anything it does not read.
        /// </summary>
        public ABTest()
        {
            this.ActionCode = string.Empty;
            this.Code = string.Empty;
            this.ControlGroupProbability = 0.5;
            this.ControlGroupTarget = null;
            this.TreatmentGroupTarget = null;
            this.TestTarget = new AlwaysTrue();
            this.StartDate = DateTime.Today;
            this.EndDate = null;
            this.Status = ABTestStatus.Current;
            this.Metric = TestMetric.Increase;
            this.Measurement = TestMeasurement.ClosingRate;
        }

        /// <summary>
        /// Unique identifier for the action this
        /// abtest will apply to.
        /// </summary>
        public string ActionCode { get; set; }
        public string Code { get; set; }

        /// <summary>
        /// Setting this overwrites the treatment share: setting 0.3 stores 0.7, and
        /// TreatmentGroupProbability then reads 0.7. Values outside 0..1 inclusive throw.
        /// </summary>
        public double ControlGroupProbability
        {
            get
            {
                return (1 - _probability);
            }
            set
            {
                if (value > 1 || value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _probability = 1 - value;
            }
        }

        public AQueryExpression ControlGroupTarget { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// This value is derived, not stored. It is Targeted only when both group targets are set.
        /// With one or none it is Random, and Evaluate and both serializers then ignore a lone
        /// target.
        /// </summary>
        public ABTestGroupAssignmentType GroupAssignmentType
        {
            get
            {
                if (this.ControlGroupTarget == null || this.TreatmentGroupTarget == null)
                {
                    return ABTestGroupAssignmentType.Random;
                }
                return ABTestGroupAssignmentType.Targeted;
            }
        }

        public TestMeasurement Measurement { get; set; }

        public TestMetric Metric { get; set; }

        public DateTime StartDate { get; set; }

        public ABTestStatus Status { get; set; }

        public AQueryExpression TestTarget { get; set; }

        /// <summary>
        /// Mirrors ControlGroupProbability: setting 0.7 here makes the control share 0.3, so
        /// whichever of the two setters runs last decides the split.
        /// </summary>
        public double TreatmentGroupProbability
        {
            get
            {
                return _probability;
            }
            set
            {
                if (value > 1 || value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _probability = value;
            }
        }

        public AQueryExpression TreatmentGroupTarget { get; set; }

        /// <summary>
        /// Returns None for any case TestTarget rejects. In Random mode each call draws again, so
        /// repeated calls for the same case can give different groups.
        /// </summary>
        public ABTestGroup Evaluate(IQueryBroker broker)
        {
            if (!this.TestTarget.Evaluate(broker))
            {
                return ABTestGroup.None;
            }

            switch (this.GroupAssignmentType)
            {
                case ABTestGroupAssignmentType.Targeted:
                    // Treatment is checked first, so a case matching both targets goes to
                    // Treatment, and one matching neither gets None.
                    if (this.TreatmentGroupTarget.Evaluate(broker))
                    {
                        return ABTestGroup.Treatment;
                    }
                    else if (this.ControlGroupTarget.Evaluate(broker))
                    {
                        return ABTestGroup.Control;
                    }
                    return ABTestGroup.None;
                case ABTestGroupAssignmentType.Random:
                    // Sample yields an endless stream of indices in argument order, 0 for control
                    // and 1 for treatment, and First takes one draw. With control 0.3, a draw of
                    // 0.25 gives Control and a draw of 0.8 gives Treatment.
                    int assignment = CategoricalSampler.Sample(this.ControlGroupProbability, this.TreatmentGroupProbability).First();
                    if (assignment == 0)
                    {
                        return ABTestGroup.Control;
                    }
                    else if (assignment == 1)
                    {
                        return ABTestGroup.Treatment;
                    }
                    else
                    {
                        return ABTestGroup.None;
                    }
                default:
                    return ABTestGroup.None;
            }
        }

        /// <summary>
        /// Union drops duplicate fields, and a missing group target contributes nothing.
        /// </summary>
        public IEnumerable<SingleValueQuery> GetAllQueryFields()
        {
            return this.TestTarget.GetAllQueryFields()
                .Union(this.ControlGroupTarget == null ? Enumerable.Empty<SingleValueQuery>() : this.ControlGroupTarget.GetAllQueryFields())
                .Union(this.TreatmentGroupTarget == null ? Enumerable.Empty<SingleValueQuery>() : this.TreatmentGroupTarget.GetAllQueryFields());
        }

        /// <summary>
        /// Reads a blob made by GetBinarySerialization. The binder throws SerializationException
        /// for any type outside its allowed set. A blob holding some other allowed object comes
        /// back as null through the as cast.
        /// </summary>
        public static ABTest LoadBinarySerialization(byte[] value)
        {
            var formatter = new BinaryFormatter();
            formatter.Binder = new ABTestBinder();
            using (var stream = new MemoryStream(value))
            {
                return formatter.Deserialize(stream) as ABTest;
            }
        }

        public static ABTest LoadSerialization(string serialization)
        {
            return LoadSerialization(XElement.Parse(serialization));
        }

        /// <summary>
        /// Output goes through GetObjectData, so the SerializationInfo constructor must read the
        /// same keys.
        /// </summary>
        public byte[] GetBinarySerialization()
        {
            var formatter = new BinaryFormatter();
            using (var stream = new MemoryStream())
            {
                formatter.Serialize(stream, this);
                // ToArray returns only the written data.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Writes version 1 of the layout. Group targets are written only for Targeted tests, and
        /// the constructor reads them only when the stored assignmenttype is Targeted. Key names,
        /// such as measurementtype (not measurement as in the XML), must match the constructor
        /// exactly.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ABTestVersion", 1);
            info.AddValue("code", this.Code);
            info.AddValue("actioncode", this.ActionCode);
            info.AddValue("metric", this.Metric, typeof(TestMetric));
            info.AddValue("measurementtype", this.Measurement, typeof(TestMeasurement));
            info.AddValue("enddate", this.EndDate, typeof(DateTime?));
            info.AddValue("probability", _probability);
            info.AddValue("startdate", this.StartDate);
            info.AddValue("status", this.Status, typeof(ABTestStatus));
            info.AddValue("assignmenttype", this.GroupAssignmentType, typeof(ABTestGroupAssignmentType));
            info.AddValue("testtargets", this.TestTarget);
            if (this.GroupAssignmentType == ABTestGroupAssignmentType.Targeted)
            {
                info.AddValue("controltargets", this.ControlGroupTarget);
                info.AddValue("treatmenttargets", this.TreatmentGroupTarget);
            }

        }

        public string GetSerialization()
        {
            return GetSerializationInternal().ToString();
        }

        /// <summary>
        /// The root must be named abtest and carry a version attribute; a version below 1 returns a
        /// default test. Dates are stored in UTC and turned back to local time here. The
        /// assignmenttype element is not read. A probability element makes the test Random with
        /// that control share. Otherwise any group targets present are loaded, and the test is
        /// Targeted only if both are.
        /// </summary>
        internal static ABTest LoadSerialization(XElement serialization)
        {
            if (serialization.Name.ToString() == "abtest")
            {
                ABTest t = new ABTest();
                if (int.Parse(serialization.Attribute("version").Value) >= 1)
                {
                    t.Status = (ABTestStatus)Enum.Parse(typeof(ABTestStatus), serialization.Element("status").Value);
                    t.Code = serialization.Element("code").Value;
                    t.ActionCode = serialization.Element("actioncode").Value;
                    t.Metric = (TestMetric)Enum.Parse(typeof(TestMetric), serialization.Element("metric").Value);
                    t.Measurement = (TestMeasurement)Enum.Parse(typeof(TestMeasurement), serialization.Element("measurement").Value);
                    t.StartDate = DateTime.Parse(serialization.Element("startdate").Value).ToLocalTime();
                    var p = serialization.Element("enddate");
                    if (p != null)
                    {
                        t.EndDate = DateTime.Parse(p.Value).ToLocalTime();
                    }
                    // Each target wrapper holds one expression element; First takes it and throws
                    // if the wrapper is empty.
                    t.TestTarget = AQueryExpression.LoadSerialization(serialization.Element("target").Elements().First());
                    p = serialization.Element("probability");
                    if (p != null)
                    {
                        // Only the control share is read, and the treatment share follows as 1
                        // minus it. Invariant culture matches the writer, so 0.25 parses the same
                        // under any locale.
                        t.ControlGroupProbability = double.Parse(p.Attribute("control").Value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        p = serialization.Element("controltarget");
                        if (p != null)
                        {
                            t.ControlGroupTarget = AQueryExpression.LoadSerialization(p.Elements().First());
                        }
                        p = serialization.Element("treatmenttarget");
                        if (p != null)
                        {
                            t.TreatmentGroupTarget = AQueryExpression.LoadSerialization(p.Elements().First());
                        }
                    }
                }
                return t;
            }
            else
            {
                throw new SerializationException(string.Format("Element {0} not reccognised as an AB test.", serialization.Name));
            }
        }

        /// <summary>
        /// Dates are written in UTC to pair with ToLocalTime on load. A null TestTarget is written
        /// as AlwaysFalse, so it loads back as a target that matches nothing rather than the
        /// AlwaysTrue default.
        /// </summary>
        internal XElement GetSerializationInternal()
        {
            XElement test = new XElement("abtest", new XAttribute("version", 1),
                                        new XElement("status", this.Status),
                                        new XElement("code", this.Code),
                                        new XElement("actioncode", this.ActionCode),
                                        new XElement("metric", this.Metric),
                                        new XElement("measurement", this.Measurement),
                                        new XElement("startdate", this.StartDate.ToUniversalTime()));

            if (this.EndDate.HasValue)
            {
                test.Add(new XElement("enddate", this.EndDate.Value.ToUniversalTime()));
            }
            test.Add(new XElement("assignmenttype", this.GroupAssignmentType), new XElement("target", this.TestTarget == null ? new AlwaysFalse().GetSerializationInternal() : this.TestTarget.GetSerializationInternal()));
            if (this.GroupAssignmentType == ABTestGroupAssignmentType.Random)
            {
                // Both shares are written in the R format so each double parses back to the same
                // value, though the loader reads only control.
                test.Add(new XElement("probability",
                    new XAttribute("control", this.ControlGroupProbability.ToString("R", CultureInfo.InvariantCulture)),
                    new XAttribute("treatment", this.TreatmentGroupProbability.ToString("R", CultureInfo.InvariantCulture))
                    ));
            }
            else
            {
                test.Add(new XElement("controltarget", this.ControlGroupTarget == null ? new AlwaysFalse().GetSerializationInternal() : this.ControlGroupTarget.GetSerializationInternal()),
                    new XElement("treatmenttarget", this.TreatmentGroupTarget == null ? new AlwaysFalse().GetSerializationInternal() : this.TreatmentGroupTarget.GetSerializationInternal())
                    );
            }
            return test;
        }

        // Special deserialization constructor
        protected ABTest(SerializationInfo info, StreamingContext context)
            : this()
        {
            // Because this() ran first, any key not read, such as the group targets of a Random
            // test, keeps its default. _probability is assigned directly, without the 0..1 check
            // in the setters.
            if (info.GetInt32("ABTestVersion") >= 1)
            {
                this.Code = info.GetString("code");
                this.ActionCode = info.GetString("actioncode");
                this.Metric = (TestMetric)info.GetValue("metric", typeof(TestMetric));
                this.Measurement = (TestMeasurement)info.GetValue("measurementtype", typeof(TestMeasurement));
                this.EndDate = (DateTime?)info.GetValue("enddate", typeof(DateTime?));
                _probability = info.GetDouble("probability");
                this.StartDate = info.GetDateTime("startdate");
                this.Status = (ABTestStatus)info.GetValue("status", typeof(ABTestStatus));
                this.TestTarget = (AQueryExpression)info.GetValue("testtargets", typeof(AQueryExpression));
                ABTestGroupAssignmentType assignment = (ABTestGroupAssignmentType)info.GetValue("assignmenttype", typeof(ABTestGroupAssignmentType));
                if (assignment == ABTestGroupAssignmentType.Targeted)
                {
                    this.ControlGroupTarget = (AQueryExpression)info.GetValue("controltargets", typeof(AQueryExpression));
                    this.TreatmentGroupTarget = (AQueryExpression)info.GetValue("treatmenttargets", typeof(AQueryExpression));
                }
            }
        }

        /// <summary>
        /// Limits which types LoadBinarySerialization may create: a type name that is unknown or
        /// disallowed throws SerializationException instead of binding.
        /// </summary>
        private sealed class ABTestBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, a type that can't be resolved becomes null, which the
                // next check rejects with the same message.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException(string.Format("Type {0} is not allowed in an AB test.", typeName));
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, and generics by every type argument before
            /// the assembly check, so even a generic from this library needs allowed arguments.
            /// Types from the ABTest and AQueryExpression assemblies pass. From the core library
            /// only primitives, enums, string, DateTime, TimeSpan, decimal, Guid, Nullable and the
            /// collection namespaces pass. For example, List&lt;AQueryExpression&gt; passes because
            /// its argument is in the expression assembly and List is in
            /// System.Collections.Generic.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowedType(type.GetElementType());
                }
                if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowedType))
                {
                    return false;
                }
                if (type.Assembly == typeof(ABTest).Assembly || type.Assembly == typeof(AQueryExpression).Assembly)
                {
                    return true;
                }
                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)
                    || type == typeof(TimeSpan) || type == typeof(decimal) || type == typeof(Guid)
                    || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                    || type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
