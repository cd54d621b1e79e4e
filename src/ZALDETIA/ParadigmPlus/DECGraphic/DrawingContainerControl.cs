// Missing type of part 016 (the WPF configurator controls), written from its callers: the configurator's unit drawing,
// a RenderControl (049) hosted in WPF.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>
    /// Hosts a Windows Forms RenderControl inside WPF through a WindowsFormsHost and layers a
    /// dimensions caption and an expand button over it. Nothing is drawn until
    /// InitializeDrawingControl has run, and the drawing methods return quietly or report empty
    /// before that.
    /// </summary>
    public class DrawingContainerControl : UserControl
    {
        /// <summary>
        /// Created in InitializeDrawingControl and null until then, so each method that uses it
        /// checks for null first.
        /// </summary>
        private RenderControl m_oRenderControl;
        /// <summary>
        /// Built together with the control but put into the visual tree only by
        /// InitializeDrawingControl; it sits at the top right over the drawing.
        /// </summary>
        private readonly Button butExpandImage = new Button { Content = "+", HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
        /// <summary>
        /// Caption under the drawing; its text is written only by UpdateDrawing, and only while
        /// ShowSimpleUnitDimensions is on.
        /// </summary>
        private readonly TextBlock tbSimpleUnitDimensions = new TextBlock { VerticalAlignment = VerticalAlignment.Bottom, HorizontalAlignment = HorizontalAlignment.Center };

        /// <summary>
        /// These three events re-raise the inner render control's events, so callers subscribe here
        /// without reaching the RenderControl; the forwarding is wired once, in
        /// InitializeDrawingControl.
        /// </summary>
        public event RenderControl.DXFGenerationHandler BeforeDXFGeneration;
        public event RenderControl.DXFGenerationHandler AfterDXFGeneration;
        public event RenderControl.BeforeSelectedOrUnselectedImageHandler BeforeSelectedOrUnselectedImage;
        /// <summary>The user asked to see the drawing large (the expand button).</summary>
        public event EventHandler ViewLargeImage;

        /// <summary>The drawing control was created (InitializeDrawingControl ran).</summary>
        public bool DrawingContainerInitialized { get; private set; }

        /// <summary>Shows the unit's overall width and height under the drawing.</summary>
        public bool ShowSimpleUnitDimensions { get; set; }

        public Guid SelectedImageID
        {
            // Guid.Empty before initialization; otherwise whatever the render control reports as
            // selected.
            get { return m_oRenderControl == null ? Guid.Empty : m_oRenderControl.SelectedImageID; }
        }

        /// <summary>Creates the drawing control once, set up as the configurator asks.</summary>
        public void InitializeDrawingControl(RenderControlConstructionParameters parameters, bool hideExpandImage, bool multiSelect, bool canRecordPerformanceData)
        {
            // Returning early makes repeat calls harmless; otherwise a second call would build a
            // second RenderControl, replace the content and subscribe the expand button twice.
            if (DrawingContainerInitialized)
            {
                return;
            }
            m_oRenderControl = new RenderControl();
            // Multi-select is on if either source asks for it: multiSelect false with
            // parameters.MultiSelect true still enables it, and with null parameters only the flag
            // counts.
            m_oRenderControl.MultiSelect = multiSelect || (parameters != null && parameters.MultiSelect);
            // With null parameters the render control keeps its own defaults for rotation, hot
            // select, colours and fill.
            if (parameters != null)
            {
                m_oRenderControl.AllowRotation = parameters.AllowRotation;
                m_oRenderControl.DisableHotSelect = parameters.DisableHotSelect;
                m_oRenderControl.HotColor = parameters.HotColor;
                m_oRenderControl.WindowFillOption = parameters.WindowFillOption;
                m_oRenderControl.BackColor = parameters.BackgroundColor;
                m_oRenderControl.LineColorInsteadOfWhite = parameters.LineColorInsteadOfWhite;
            }
            // The lambdas read the event only when it is raised, so handlers added to this control
            // after initialization still receive it; with no subscriber nothing is called.
            m_oRenderControl.BeforeDXFGeneration += info => BeforeDXFGeneration?.Invoke(info);
            m_oRenderControl.AfterDXFGeneration += info => AfterDXFGeneration?.Invoke(info);
            m_oRenderControl.BeforeSelectedOrUnselectedImage += RenderControl_BeforeSelectedOrUnselectedImage;

            butExpandImage.Visibility = hideExpandImage ? Visibility.Collapsed : Visibility.Visible;
            butExpandImage.Click += (sender, e) => ViewLargeImage?.Invoke(this, EventArgs.Empty);

            // Child order sets the stacking: the drawing at the bottom, the caption above it, and
            // the expand button on top so it stays clickable.
            Grid grid = new Grid();
            grid.Children.Add(new WindowsFormsHost { Child = m_oRenderControl });
            grid.Children.Add(tbSimpleUnitDimensions);
            grid.Children.Add(butExpandImage);
            Content = grid;
            DrawingContainerInitialized = true;
        }

        private bool RenderControl_BeforeSelectedOrUnselectedImage(Guid latestSelection, bool wasSelected, bool ctrlClick, out List<Guid> additionalItemsToSelect)
        {
            // The out list has to be assigned before any return, which is why it is set to null
            // first. With no subscriber the method returns true, so the selection change goes
            // ahead and no extra items are added; otherwise the subscriber's result and out list
            // pass straight through.
            additionalItemsToSelect = null;
            RenderControl.BeforeSelectedOrUnselectedImageHandler handler = BeforeSelectedOrUnselectedImage;
            return handler == null || handler(latestSelection, wasSelected, ctrlClick, out additionalItemsToSelect);
        }

        /// <summary>Takes the drawing colours and fill of the configurator's settings.</summary>
        public void ApplyDrawingConfigurationSettings(CombinedProductSelectionAndDECConfiguration configuration, ConfigurationSessionContexts context)
        {
            // Before initialization, or without an app config, this does nothing, and the colours
            // and fill set at construction stay in place.
            if (m_oRenderControl == null || configuration == null || configuration.ConfiguratorAppConfig == null)
            {
                return;
            }
            ParadigmPlusAppConfig appConfig = configuration.ConfiguratorAppConfig;
            m_oRenderControl.WindowFillOption = appConfig.DrawingWindowFillOption;
            m_oRenderControl.BackColor = appConfig.DrawingBackgroundColor;
            m_oRenderControl.LineColorInsteadOfWhite = appConfig.DrawingLineColorInsteadOfWhite;
        }

        /// <summary>Draws the window group (all its units and mulls).</summary>
        public void UpdateDrawing(AWindowGroup windowGroup, ConfigurationSessionContexts context, SubconfiguratorContextInformation subconfiguratorContext, CurrentConfiguratorState state)
        {
            if (m_oRenderControl == null || windowGroup == null)
            {
                return;
            }
            // Grille steps are set up before the prime containers are taken, so the drawing
            // reflects the group's current grilles.
            if (windowGroup.GrilleEngine != null)
            {
                windowGroup.GrilleEngine.SetupSteps();
            }
            // PrimeContainers is replaced with a new one-element ArrayList whose single item is
            // the result of GetPrimeContainers(false), and the drawing is then redrawn.
            m_oRenderControl.PrimeContainers = new ArrayList { windowGroup.GetPrimeContainers(false) };
            m_oRenderControl.Redraw();
            // Visibility follows the flag on every update, so turning the flag off hides the
            // caption while its previous text is kept.
            tbSimpleUnitDimensions.Visibility = ShowSimpleUnitDimensions ? Visibility.Visible : Visibility.Collapsed;
            if (ShowSimpleUnitDimensions && windowGroup.Dimensions != null)
            {
                // Only visible dimensions are joined, each as name and value: Width 36 and Height
                // 48 give "Width 36 x Height 48". With no visible dimension the text becomes
                // empty.
                tbSimpleUnitDimensions.Text = string.Join(" x ", windowGroup.Dimensions.Where(d => d.Visible).Select(d => d.DisplayName + " " + d.Value));
            }
        }

        /// <summary>The drawing holds anything to draw.</summary>
        public bool HasDrawingPrimes()
        {
            // Within this class PrimeContainers is assigned only by UpdateDrawing, so this stays
            // false before initialization and before the first group is drawn.
            return m_oRenderControl != null && m_oRenderControl.PrimeContainers != null && m_oRenderControl.PrimeContainers.Count > 0;
        }

        /// <summary>Highlights the given units in the drawing.</summary>
        public void SetSelectedImages(List<Guid> unitIDs, bool forceRedraw, bool raiseSelectionEvents)
        {
            if (m_oRenderControl == null)
            {
                return;
            }
            // Null is turned into an empty list, so passing null clears the highlight instead of
            // failing.
            m_oRenderControl.SetActiveImageItems(unitIDs ?? new List<Guid>());
            if (forceRedraw)
            {
                m_oRenderControl.Redraw();
            }
        }

        /// <summary>Takes the step-by-step configurator's styles for the buttons around the drawing.</summary>
        public void SetStylesFromSteps(Collection<ResourceDictionary> mergedDictionaries)
        {
            if (mergedDictionaries == null)
            {
                return;
            }
            foreach (ResourceDictionary dictionary in mergedDictionaries)
            {
                // The Contains check stops repeated calls from merging the same dictionary twice;
                // new ones are appended in the given order, and in WPF a later merged dictionary
                // wins over an earlier one for a shared key.
                if (!Resources.MergedDictionaries.Contains(dictionary))
                {
                    Resources.MergedDictionaries.Add(dictionary);
                }
            }
        }
    }
}
