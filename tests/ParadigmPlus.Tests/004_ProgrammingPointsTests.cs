/*
 * Tests how the programming-points hooks are created and what their default behaviour answers. The
 * first two tests write a settings file into a fresh temporary folder and pass it to
 * ProgrammingPointsHelper.CreateProgrammingPoints, once with a customer assembly emitted to disk
 * and once without a usable one. The cancel and uncancel tests drive the default CancelOrder and
 * UncancelOrder through DefaultPoints. A CancelQuoteInfo callback records what it is given, and a
 * MessageBoxAnswer answers the message boxes those methods show while the call runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class ProgrammingPointsTests
    {
        #region Loading the customisation assembly

        /// <summary>
        /// Gives each call its own empty folder, so tests never share settings or assemblies: the
        /// GUID in "N" form is 32 hex digits without hyphens. The folder is left on disk
        /// afterwards.
        /// </summary>
        private static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "pp_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes ParadigmPlus.settings.xml into the folder and loads it. With a null assembly name
        /// the appSettings element stays empty, so the ProgrammingPointsAssembly key is absent
        /// rather than blank. Otherwise the name is written as the key's value exactly as given,
        /// e.g. "CustomerPoints.dll".
        /// </summary>
        private static clsApplicationConfiguration Config(string folder, string programmingPointsAssembly)
        {
            string settings = Path.Combine(folder, "ParadigmPlus.settings.xml");
            File.WriteAllText(settings, "<configuration><appSettings>" +
                (programmingPointsAssembly == null ? "" : "<add key=\"ProgrammingPointsAssembly\" value=\"" + programmingPointsAssembly + "\" />") +
                "</appSettings></configuration>");
            return new clsApplicationConfiguration(settings);
        }

        [Fact]
        public void CreateProgrammingPointsLoadsTheConfiguredCustomisationAssembly()
        {
            string folder = TempFolder();
            // A customer assembly holding one class derived from AProgrammingPoints.
            AssemblyName name = new AssemblyName("CustomerPoints");
            // Save access with a directory lets the emitted assembly be written into the test
            // folder, so the helper has a real file there to load.
            AssemblyBuilder assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Save, folder);
            ModuleBuilder module = assembly.DefineDynamicModule("CustomerPoints", "CustomerPoints.dll");
            TypeBuilder type = module.DefineType("Customer.Points", TypeAttributes.Public | TypeAttributes.Class, typeof(AProgrammingPoints));
            type.DefineDefaultConstructor(MethodAttributes.Public);
            // CreateType must finish the type before Save; an unfinished type would not be written
            // into CustomerPoints.dll.
            type.CreateType();
            assembly.Save("CustomerPoints.dll");

            // The Location check below proves the type was loaded from the file in this folder,
            // since an assembly built only in memory has no file location.
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(Config(folder, "CustomerPoints.dll"), folder);

            Assert.Equal("Customer.Points", points.GetType().FullName);
            Assert.Equal(Path.Combine(folder, "CustomerPoints.dll"), points.GetType().Assembly.Location);
        }

        [Fact]
        public void WithoutCustomisationTheHooksLetTheProgramGoOn()
        {
            string folder = TempFolder();
            // With no key at all the helper still returns an object. Its hooks answer with values
            // that let the program carry on: true for the before-new-quote and after-copy hooks,
            // false for tiered pricing, and an unsuccessful workflow lookup.
            AProgrammingPoints points = ProgrammingPointsHelper.CreateProgrammingPoints(Config(folder, null), folder);

            Assert.True(points.BeforeNewQuote(new NewQuoteInfo(null)));
            Assert.True(points.AfterQuoteCopy(new AfterQuoteCopyOrAlternateInfo(null, new clsQuotation(), new clsQuotation(), false)));
            Assert.False(points.DoesTieredPricingExistForBrand(new DoesTieredPricingExistForBrandParameters(new clsQuotation(), 1)));
            Assert.False(points.FindWorkflow(null).Success);
            // a configured assembly that is not there also gives the defaults
            Assert.True(ProgrammingPointsHelper.CreateProgrammingPoints(Config(folder, "Missing.dll"), folder).BeforeNewQuote(new NewQuoteInfo(null)));
        }

        #endregion

        #region Cancel and uncancel confirmations

        /// <summary>Answers the next message box with the given button and keeps its text.</summary>
        private sealed class MessageBoxAnswer : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the thread's message loop, and a message box runs its
            /// own modal loop, so ticks still fire while the box waits. It keeps ticking every 50
            /// ms until Dispose, so each box shown in that time is answered, not just the first.
            /// </summary>
            private readonly Timer m_oTimer = new Timer { Interval = 50 };
            public readonly List<string> Texts = new List<string>();

            public MessageBoxAnswer(DialogResult answer)
            {
                m_oTimer.Tick += (s, e) =>
                {
                    // Only the first modal form found on a tick is handled. Setting its
                    // DialogResult closes it and ends its modal loop, which returns control to the
                    // code that showed it.
                    foreach (Form form in Application.OpenForms)
                    {
                        if (form.Modal)
                        {
                            // the box's message (Mono's message box keeps it in a field of the form)
                            foreach (FieldInfo field in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                            {
                                // Every non-empty private string field is kept, so Texts may hold
                                // more than the message itself; the tests only search it with
                                // Contains and EndsWith.
                                if (field.FieldType == typeof(string) && field.GetValue(form) is string text && text.Length > 0)
                                    Texts.Add(text);
                            }
                            form.DialogResult = answer;
                            return;
                        }
                    }
                };
                m_oTimer.Start();
            }

            public void Dispose()
            {
                m_oTimer.Dispose();
            }
        }

        /// <summary>
        /// NumberForDisplay equals the line number, so the numbers in the confirmation texts
        /// ("1,2", "4") match the arguments given here.
        /// </summary>
        private static clsLineItemMaster Line(int number)
        {
            return new clsLineItemMaster(number) { NumberForDisplay = number };
        }

        [Fact]
        public void CancelOrderAsksThenCancelsTheLinesAndTheQuote()
        {
            var quote = new clsQuotation { QuoteNumber = "Q-17", Status = QuoteStatus.Order };
            var processed = new List<clsLineItemMaster>();
            CanceledStatus asked = CanceledStatus.False;
            // The callback records the status it is asked to set and the lines it receives. It
            // then reports success, with every line to refresh and none in error.
            var info = new CancelQuoteInfo(quote, (Guid id, CanceledStatus status, List<clsLineItemMaster> lines, out List<clsLineItemMaster> refresh, out List<clsLineItemMaster> errors) =>
            {
                asked = status;
                processed.AddRange(lines);
                refresh = new List<clsLineItemMaster>(lines);
                errors = new List<clsLineItemMaster>();
                return true;
            });
            var cancellable = new List<clsLineItemMaster> { Line(1), Line(2) };

            bool result;
            using (var box = new MessageBoxAnswer(DialogResult.Yes))
            {
                // Both lines may be cancelled and none are blocked; the Yes answer confirms the
                // cancellation.
                result = new DefaultPoints().CancelOrder(new QuoteCancellationInputParams(info, cancellable, null, true));
            }

            Assert.True(result);
            Assert.Equal(CanceledStatus.True, asked);
            Assert.Equal(cancellable, processed);
            // A successful cancel marks the quote for refreshing and sets the quote's own status,
            // not only the lines'.
            Assert.True(info.RefreshQuote);
            Assert.Equal(CanceledStatus.True, quote.Cancled);
        }

        [Fact]
        public void UncancelListsBlockedAndFailedLinesAndStillUncancelsTheQuote()
        {
            var quote = new clsQuotation { QuoteNumber = "Q-18", Cancled = CanceledStatus.True };
            var failed = Line(4);
            var info = new CancelQuoteInfo(quote, (Guid id, CanceledStatus status, List<clsLineItemMaster> lines, out List<clsLineItemMaster> refresh, out List<clsLineItemMaster> errors) =>
            {
                refresh = new List<clsLineItemMaster> { lines[0] };
                errors = new List<clsLineItemMaster> { failed };
                return false;
            });
            var parameters = new QuoteUncancellationInputParams(info, new List<clsLineItemMaster> { Line(3), failed },
                new List<clsLineItemMaster> { Line(1), Line(2) }, true);

            bool result;
            // Declared outside the using so that its Texts can still be read after the timer is
            // disposed.
            MessageBoxAnswer box;
            using (box = new MessageBoxAnswer(DialogResult.Yes))
            {
                result = new DefaultPoints().UncancelOrder(parameters);
            }

            Assert.False(result);
            Assert.False(parameters.UncancelEntireQuote);
            Assert.Equal(CanceledStatus.False, quote.Cancled);
            Assert.Contains(box.Texts, t => t.Contains("Q-18") && t.Contains("1,2"));
            Assert.Contains(box.Texts, t => t.EndsWith("4"));
        }

        [Fact]
        public void CancelWithOnlyBlockedLinesInformsAndChangesNothing()
        {
            var quote = new clsQuotation { QuoteNumber = "Q-19" };
            bool called = false;
            var info = new CancelQuoteInfo(quote, (Guid id, CanceledStatus status, List<clsLineItemMaster> lines, out List<clsLineItemMaster> refresh, out List<clsLineItemMaster> errors) =>
            {
                called = true;
                // The out parameters only need values here; the test asserts this body never runs.
                refresh = errors = null;
                return true;
            });

            bool result;
            using (new MessageBoxAnswer(DialogResult.OK))
            {
                // There are no lines to cancel and one blocked line, so the only box is answered
                // OK. Neither the callback nor the quote status is touched.
                result = new DefaultPoints().CancelOrder(new QuoteCancellationInputParams(info, null, new List<clsLineItemMaster> { Line(5) }, true));
            }

            Assert.False(result);
            Assert.False(called);
            Assert.Equal(CanceledStatus.False, quote.Cancled);
        }

        /// <summary>
        /// An empty subclass, so each hook tested runs the base class's own default code.
        /// </summary>
        private sealed class DefaultPoints : AProgrammingPoints
        {
        }

        #endregion
    }
}
