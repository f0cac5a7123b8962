/*
 * Places and persists the input method's floating windows: one composition form, two candidate
 * forms, a status form and a notify form. Each Register method swaps in a form, detaching its
 * handlers from the form it replaces, and subscribes to that form's location, show, move and size
 * events; the handlers compute a position and call SetLocation back on the form. Positions are
 * clamped to the working area of the screen that holds them by the two dockScreenBoundry helpers.
 * Candidate and notify placement read the composition form, so it must be registered first.
 * Composition and status positions, status size and visibility, and the head button state go
 * through IStorage under fixed keys.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GOING;
using CSharpShareCode;
using Go9Resources;

namespace SolnoVel
{
    public class UIManager
    {
        /// <summary>
        /// Gap in pixels kept between a form's bottom edge and the working area's bottom in
        /// dockScreenBoundry_IMEForm; candidate placement does not use it.
        /// </summary>
        private const int AVOID_TOO_LOW = 4;

        private IGoingScreens m_screens;
        private IStorage m_storage;

        private ICompositionForm m_compositionForm = null;
        private IMECompMode m_compMode;
        private bool m_isResetGoingModeLocation = false;

        private ICandidateForm m_candidatePreviewForm = null;

        private ICandidateForm m_oneDCandidateForm = null;
        private Point m_oneDCandidateFormOriginalLocation = new Point();
        /// <summary>
        /// Composition form height at the last 1D candidate placement; static, so it is shared by
        /// every UIManager, and the early-return test in OneDCandidateForm_OnRequestSetLocation
        /// reads it.
        /// </summary>
        private static int m_compositionFormHeight = 0;
        private OtherArgs m_oneDCandidateFormOtherArgs;

        private ICandidateForm m_twoDCandidateForm = null;

        private IGoingForm m_statusForm = null;
        /// <summary>
        /// True until StatusForm_LoadLocation has placed the status form from storage; Activate and
        /// a re-registration set it back, so the stored position is loaded again.
        /// </summary>
        private bool m_isFirstTimeSetStatusFormLocation = true;

        private IGoingForm m_notifyForm = null;

        public UIManager(IGoingScreens screens, IStorage storage)
        {
            m_screens = screens;
            m_storage = storage;
        }

        /// <summary>
        /// The previous composition form is hidden, told to drop its manager and unsubscribed
        /// before the new one is wired, so its events no longer reach this manager; CompModeChanged
        /// runs last, after the new handlers are attached.
        /// </summary>
        public void RegisterCompositionForm( ICompositionForm compositionForm )
        {
            if ( m_compositionForm != null )
            {
                m_compositionForm.Hide();
                m_compositionForm.SetUIManager(null);

                this.CancelRegCompositionForm(m_compositionForm);
            }

            m_compositionForm = compositionForm;

            m_compositionForm.SetUIManager(this);
            m_compositionForm.OnRequestSetLocation += new RequestSetLocationDelegate(this.CompositionForm_OnRequestSetLocation);
            m_compositionForm.OnMoveCompleted += new MoveCompletedDelegate(this.CompositionForm_OnMoveCompleted);
            m_compositionForm.CompModeChanged();
        }

        /// <summary>
        /// Saves under the key that CompositionForm_OnRequestSetLocation loads for placements that
        /// the user did not request.
        /// </summary>
        private void CompositionForm_OnMoveCompleted()
        {
            m_storage.SavePoint("Go9CompRichStat", m_compositionForm.Location.X, m_compositionForm.Location.Y);
        }

        /// <summary>
        /// Clamps a form into the working area of the screen containing the original location. A
        /// form that is too high moves to the top; a bottom edge past Bottom minus AVOID_TOO_LOW
        /// moves up to that line; then X is pulled in from the left or right. Example: with a work
        /// area 1080 high and a form 100 high, Y 1000 gives 1100 &gt; 1076, so Y becomes 976.
        /// Nothing is checked again after a move, so a form taller or wider than the area can end
        /// with its top or left outside it.
        /// </summary>
        private Point dockScreenBoundry_IMEForm(Point location, IGoingScreens screens, Size formSize)
        {
            Point newLocation = location;
            if (newLocation.Y < screens.GetWorkingArea(location).Top) // check screen bounds
            {
                newLocation.Y = screens.GetWorkingArea(location).Top;
            }
            else if (newLocation.Y + formSize.Height > screens.GetWorkingArea(location).Bottom - AVOID_TOO_LOW) // avoid too low
            {
                newLocation.Y = screens.GetWorkingArea(location).Bottom - formSize.Height - AVOID_TOO_LOW;
                if (newLocation.Y > screens.GetWorkingArea(location).Bottom)
                    newLocation.Y = screens.GetWorkingArea(location).Top;
            }
            if (newLocation.X < screens.GetWorkingArea(location).Left)
            {
                newLocation.X = screens.GetWorkingArea(location).Left;
            }
            else if (newLocation.X + formSize.Width > screens.GetWorkingArea(location).Right)
            {
                newLocation.X = screens.GetWorkingArea(location).Right - formSize.Width;
            }
            return newLocation;
        }

        /// <summary>
        /// A user request is applied exactly as given, without clamping. For any other request,
        /// location only picks the screen for the fallback; the saved point is loaded, clamped and
        /// applied. Either way the 1D candidate form is then moved to follow.
        /// </summary>
        private void CompositionForm_OnRequestSetLocation(Point location, OtherArgs args)
        {
            if (args.IsFromUser == true)
            {
                m_compositionForm.SetLocation(location);
                this.RelocateOneDCandidateFormBasedOnCompositionForm();
            }
            else
            {
                m_compMode = m_compositionForm.GetCompMode();

                // Fallback when nothing is saved: 20% of the width in from the left, and up from
                // the bottom by the form's height plus 10% of the area height. Example: a
                // 1920x1080 area at the origin and a 40-pixel form give (384, 932).
                Point newLocation = m_storage.LoadPoint("Go9CompRichStat",
                    () => {
                        return new Point(
                            m_screens.GetWorkingArea(location).Left +
                                Convert.ToInt32(m_screens.GetWorkingArea(location).Width * 0.2),
                            m_screens.GetWorkingArea(location).Bottom -
                                m_compositionForm.Size.Height -
                                Convert.ToInt32(m_screens.GetWorkingArea(location).Height * 0.1));
                    });

                newLocation = this.dockScreenBoundry_IMEForm(newLocation, m_screens, m_compositionForm.Size);
                m_compositionForm.SetLocation(newLocation);
                              
                this.RelocateOneDCandidateFormBasedOnCompositionForm();
            }
        }

        /// <summary>
        /// Only stores the form; unlike the other Register methods, it attaches no handlers and
        /// hides no previous form.
        /// </summary>
        public void RegisterPreviewDCandidateForm(ICandidateForm previewCandidateForm)
        {
            m_candidatePreviewForm = previewCandidateForm;

        }

        /// <summary>
        /// Unsubscribes the previous 1D form without hiding it, then wires the new one;
        /// RelocateOneDCandidateFormBasedOnCompositionForm answers its parameterless location
        /// request directly.
        /// </summary>
        public void RegisterOneDCandidateForm(ICandidateForm oneDCandidateForm)
        {
            if (m_oneDCandidateForm != null)
            {
                this.CancelRegOneDCandidateForm(m_oneDCandidateForm);
            }

            m_oneDCandidateForm = oneDCandidateForm;

            m_oneDCandidateForm.BeforeShow += new BeforeShowDelegate(this.OneDCandidateForm_BeforeShow);
            m_oneDCandidateForm.OnRequestSetLocation += new RequestSetLocationDelegate(this.OneDCandidateForm_OnRequestSetLocation);
            m_oneDCandidateForm.OnRequestSetLocationWithoutParams += new RequestSetLocationWithoutParamsDelegate(this.RelocateOneDCandidateFormBasedOnCompositionForm);
        }

        /// <summary>
        /// Builds an anchor at the composition caret's X and the composition form's bottom, marked
        /// as not from the user. The handler computes its own anchor from the composition form's
        /// left edge, so the caret offset here does not change where the form lands.
        /// </summary>
        private void RelocateOneDCandidateFormBasedOnCompositionForm()
        {
            OneDCandidateForm_OnRequestSetLocation(new Point(
                    m_compositionForm.Location.X + m_compositionForm.GetCaretPosX(),
                    m_compositionForm.Location.Y + m_compositionForm.Size.Height),
                new OtherArgs(false, m_compositionForm.Size.Height));
        }

        private static Point lastTimePoint = new Point();

        /// <summary>
        /// Requires a registered composition form. Because &amp;&amp; binds tighter than ||,
        /// placement is skipped when the candidate form already shares the composition form's X and
        /// either the remembered and current composition heights are both 0, or the composition
        /// form is 2 pixels high or wide. Otherwise the form goes to the composition form's
        /// bottom-left corner and is clamped.
        /// </summary>
        private void OneDCandidateForm_OnRequestSetLocation(Point caretLocation, OtherArgs args)
        {
            if (m_compositionForm.Location.X == m_oneDCandidateForm.Location.X
                && (m_compositionFormHeight == 0 && m_compositionFormHeight == m_compositionForm.Size.Height
                || m_compositionForm.Size.Height == 2 || m_compositionForm.Size.Width == 2))
            {
                return;
            }

            // Recorded before placement, so the next call's zero-height test compares against this
            // value.
            m_compositionFormHeight = m_compositionForm.Size.Height;

            m_oneDCandidateFormOriginalLocation = new Point(m_compositionForm.Location.X, m_compositionForm.Location.Y);
            m_oneDCandidateFormOtherArgs = args;

            // Distance used to flip the candidate form above the composition form when it would
            // overflow the bottom.
            int compHeight  = AdjustHeight(m_compositionForm.Size.Height);

            // The incoming caretLocation is replaced here, so the anchor is always the composition
            // form's left edge and bottom.
            caretLocation = PreventShaking(new Point(m_compositionForm.Location.X, m_compositionForm.Location.Y + m_compositionForm.Size.Height));

            Point newLocation = dockScreenBoundry_CandidateForm(caretLocation, compHeight, m_screens, m_oneDCandidateForm.Size);

            m_oneDCandidateForm.SetLocation(newLocation);
        }

        /// <summary>
        /// resultY starts at 0 on every call, so Y snaps to 0 only when it lies within 4 pixels of
        /// 0: 3 gives 0, -4 gives 0, 30 stays 30. X passes through unchanged.
        /// </summary>
        private Point PreventShaking(Point originalPosition)
        {
            int resultY = 0;
            Point newLocation = new Point();
            newLocation.X = originalPosition.X;
            if (Math.Abs(resultY - originalPosition.Y) < 5)
            {
                newLocation.Y = resultY;
            }
            else
            {
                newLocation.Y = originalPosition.Y;
            }

            resultY = newLocation.Y;
            return newLocation;
        }

        /// <summary>
        /// Hides the 2D form so both candidate forms are not on screen together;
        /// TwoDCandidateForm_BeforeShow does the reverse.
        /// </summary>
        private void OneDCandidateForm_BeforeShow()
        {
            if (m_twoDCandidateForm != null)
            {
                m_twoDCandidateForm.Hide();
            }
        }

        /// <summary>
        /// Like dockScreenBoundry_IMEForm, but with no bottom margin: a form that would pass the
        /// bottom is flipped above the anchor by its own height plus compHeight, which puts it over
        /// the composition form. Example: bottom 1080, anchor Y 1050, form 200 high and compHeight
        /// 45 give Y 805.
        /// </summary>
        private Point dockScreenBoundry_CandidateForm(Point location, int compHeight, IGoingScreens screens, Size formSize)
        {
            Point newLocation = location;
            if (newLocation.Y < screens.GetWorkingArea(location).Top) // check screen bounds
            {
                newLocation.Y = screens.GetWorkingArea(location).Top;
            }
            else if (newLocation.Y + formSize.Height > screens.GetWorkingArea(location).Bottom)
            {
                newLocation.Y = newLocation.Y - formSize.Height - compHeight;
                if (newLocation.Y > screens.GetWorkingArea(location).Bottom)
                    newLocation.Y = screens.GetWorkingArea(location).Top;
            }
            if (newLocation.X < screens.GetWorkingArea(location).Left)
            {
                newLocation.X = screens.GetWorkingArea(location).Left;
            }
            else if (newLocation.X + formSize.Width > screens.GetWorkingArea(location).Right)
            {
                newLocation.X = screens.GetWorkingArea(location).Right - formSize.Width;
            }
            return newLocation;
        }

        /// <summary>
        /// Returns 1.5 times the height, truncated, but adds at most 15. Examples: 20 gives 30; 30
        /// gives 45 (the extra is exactly 15); 40 gives 55 instead of 60.
        /// </summary>
        private static int AdjustHeight(int compHeight)
        {
            int heighFirstCandidate = (int)(compHeight * 1.5);

            if (( heighFirstCandidate- compHeight) > 15)
            {
                compHeight += 15;
            }
            else
            {
                compHeight = heighFirstCandidate;
            }
            return compHeight;
        }

        /// <summary>
        /// Follows the same pattern as the 1D registration: the previous form is unsubscribed
        /// without being hidden.
        /// </summary>
        public void RegisterTwoDCandidateForm(ICandidateForm twoDCandidateForm)
        {
            if (m_twoDCandidateForm != null)
            {
                this.CancelRegTwoDCandidateForm(m_twoDCandidateForm);
            }
            m_twoDCandidateForm = twoDCandidateForm;

            m_twoDCandidateForm.BeforeShow += new BeforeShowDelegate(this.TwoDCandidateForm_BeforeShow);
            m_twoDCandidateForm.OnRequestSetLocation += new RequestSetLocationDelegate(this.TwoDCandidateForm_OnRequestSetLocation);
            m_twoDCandidateForm.OnRequestSetLocationWithoutParams += new RequestSetLocationWithoutParamsDelegate(this.TwoDCandidateForm_OnRequestSetLocationWithoutParams);
        }

        /// <summary>
        /// Unlike the 1D path, the caret offset counts here: the anchor is the composition form's
        /// left edge plus GetCaretPosX, at its bottom. Requires a registered composition form.
        /// </summary>
        private void TwoDCandidateForm_OnRequestSetLocationWithoutParams()
        {
            TwoDCandidateForm_OnRequestSetLocation(new Point(m_compositionForm.Location.X + m_compositionForm.GetCaretPosX(), m_compositionForm.Location.Y + m_compositionForm.Size.Height), new OtherArgs(false, m_compositionForm.Size.Height));
        }

        /// <summary>
        /// A zero in either coordinate is treated as no position and replaced by the screen caret
        /// location. The result is clamped with args.CompHeight.Value as the flip distance, so args
        /// must carry a composition height.
        /// </summary>
        private void TwoDCandidateForm_OnRequestSetLocation(Point caretLocation, OtherArgs args)
        {
            if (caretLocation.X == 0 || caretLocation.Y == 0)
                caretLocation = m_screens.GetCaretLocation();

            m_twoDCandidateForm.SetLocation(dockScreenBoundry_CandidateForm(caretLocation, args.CompHeight.Value, m_screens, m_twoDCandidateForm.Size));
        }

        private void TwoDCandidateForm_BeforeShow()
        {
            if (m_oneDCandidateForm != null)
            {
                m_oneDCandidateForm.Hide();
            }
        }

        /// <summary>
        /// Replacing a status form hides the old one and resets the first-time flag, so the new
        /// form is placed from storage on its first show or location request.
        /// </summary>
        public void RegisterStatusForm(IGoingForm statusForm)
        {
            if (m_statusForm != null)
            {
                m_statusForm.Hide();
                this.m_isFirstTimeSetStatusFormLocation = true;
                this.CancelRegStatusForm(m_statusForm);
            }
            m_statusForm = statusForm;

            m_statusForm.BeforeShow += new BeforeShowDelegate(this.StatusForm_BeforeShow);
            m_statusForm.OnRequestSetLocation += new RequestSetLocationDelegate(this.StatusForm_OnRequestSetLocation);
            m_statusForm.OnMoveCompleted += new MoveCompletedDelegate(this.StatusForm_OnMoveCompleted);
            m_statusForm.SizeChanged += new EventHandler(m_statusForm_SizeChanged);
            m_statusForm.VisibleChanged += new EventHandler(m_statusForm_VisibleChanged);
        }

        /// <summary>
        /// sender is cast to Control, so the raising form must be a WinForms control. Visibility is
        /// saved as 1 or 0, and the position and size are saved with it; a null sender saves
        /// nothing.
        /// </summary>
        void m_statusForm_VisibleChanged(object sender, EventArgs e)
        {
            if (sender != null)
            {
                Control  t = (Control)sender;
                m_storage.SaveInteger("Go9StatVisible", Convert.ToInt32(t.Visible));
                SaveStatusFormLocationInformation();
            }
        }

        /// <summary>
        /// Clamps again at the current location with the new size, so a form that grows past a
        /// working-area edge is pulled back in.
        /// </summary>
        void m_statusForm_SizeChanged(object sender, EventArgs e)
        {
            m_statusForm.SetLocation(dockScreenBoundry_IMEForm(m_statusForm.Location, m_screens, m_statusForm.Size));
        }

        private void StatusForm_OnMoveCompleted()
        {
            SaveStatusFormLocationInformation();
        }

        /// <summary>
        /// Point and size share the key Go9Stat; StatusForm_LoadLocation reads the point back.
        /// </summary>
        private void SaveStatusFormLocationInformation()
        {
            m_storage.SavePoint("Go9Stat", m_statusForm.Location.X, m_statusForm.Location.Y);
            m_storage.SaveSize("Go9Stat", m_statusForm.Size.Width, m_statusForm.Size.Height);
        }

        /// <summary>
        /// The first request loads the stored position, and caretLocation only picks the screen for
        /// the fallback. After that, only user requests move the form, clamped, and other requests
        /// are ignored.
        /// </summary>
        private void StatusForm_OnRequestSetLocation(Point caretLocation, OtherArgs args)
        {
            if (m_isFirstTimeSetStatusFormLocation == true)
            {
                StatusForm_LoadLocation( caretLocation );
            }
            else
            {
                if (args.IsFromUser)
                    m_statusForm.SetLocation(dockScreenBoundry_IMEForm(caretLocation, m_screens, m_statusForm.Size));
            }
        }

        /// <summary>
        /// Fallback is the bottom-right corner of the working area holding defaultLocation.
        /// Example: a 1920x1080 area at the origin and a 200x40 form give (1720, 1040), which the
        /// clamp lifts to Y 1036 because of AVOID_TOO_LOW.
        /// </summary>
        private void StatusForm_LoadLocation(Point defaultLocation)
        {
            Point newLocation = m_storage.LoadPoint(
                "Go9Stat",
                () => {

                    return new Point(
                        m_screens.GetWorkingArea(defaultLocation).Right - m_statusForm.Size.Width,
                        m_screens.GetWorkingArea(defaultLocation).Bottom - m_statusForm.Size.Height);
                });

            newLocation = this.dockScreenBoundry_IMEForm(newLocation, m_screens, m_statusForm.Size);
            // From here on, location requests and BeforeShow no longer reload the position from
            // storage.
            this.m_isFirstTimeSetStatusFormLocation = false;
            m_statusForm.SetLocation(newLocation);
        }

        /// <summary>
        /// Values are stored as the enum's integers, Expand 0 and Shrink 1; the -1 default for a
        /// missing key, or any other undefined number, falls back to Expand.
        /// </summary>
        public HeadButtonStatus loadHeadButtonStatus()
        {
            int buttonStatus = m_storage.LoadInteger("Go9StatHeadStat", -1);
            if (Enum.IsDefined(typeof(HeadButtonStatus), buttonStatus))
            {
                return ((HeadButtonStatus)buttonStatus);
            }
            else
            {
                return HeadButtonStatus.Expand;
            }
        }

        /// <summary>
        /// Toggles between the two states; any value outside the enum maps to Expand.
        /// </summary>
        private HeadButtonStatus switchHeadButtonStatus(HeadButtonStatus currentStatus)
        {
            switch (currentStatus)
            {
                case HeadButtonStatus.Expand:
                    return HeadButtonStatus.Shrink;
                case HeadButtonStatus.Shrink:
                default:
                    return HeadButtonStatus.Expand;
            }
        }


        /// <summary>
        /// Reads, toggles and writes back, so each call flips the stored state; with nothing
        /// stored, the first call saves Shrink.
        /// </summary>
        public void changeHeadButtonStatus()
        {
            HeadButtonStatus buttonStatus = loadHeadButtonStatus();
            m_storage.SaveInteger("Go9StatHeadStat", (int)(switchHeadButtonStatus(buttonStatus)));
        }

        /// <summary>
        /// Point (0, 0) only picks the screen whose working area provides the fallback position.
        /// </summary>
        private void StatusForm_BeforeShow()
        {
            if (m_isFirstTimeSetStatusFormLocation == true)
            {
                StatusForm_LoadLocation(new Point(0, 0));
            }
        }

        /// <summary>
        /// Hides and unsubscribes the previous notify form; the new one gets only a
        /// location-request handler.
        /// </summary>
        public void RegisterNotifyForm(IGoingForm notifyForm)
        {
            if (m_notifyForm != null)
            {
                m_notifyForm.Hide();
                this.CancelRegNotifyForm(m_notifyForm);
            }
            m_notifyForm = notifyForm;

            m_notifyForm.OnRequestSetLocation += new RequestSetLocationDelegate(this.NotifyForm_OnRequestSetLocation);
        }

        private void NotifyForm_OnRequestSetLocation(Point rawLocation, OtherArgs args)
        {
            Point caretLoc = rawLocation;
            rawLocation.X = m_screens.GetWorkingArea(caretLoc).Width;
            rawLocation.Y = m_screens.GetWorkingArea(caretLoc).Bottom;

            Point newLocation = new Point();
            // While any candidate form or the composition form is visible, the notify form goes
            // just below the composition form; this reads m_compositionForm even when only a
            // candidate form is visible, so a composition form must be registered.
            if (m_oneDCandidateForm != null && m_oneDCandidateForm.IsVisible == true ||
                m_twoDCandidateForm != null && m_twoDCandidateForm.IsVisible == true ||
                m_compositionForm != null && m_compositionForm.IsVisible == true)
            {
                IGoingForm targetForm = m_compositionForm;

                Point targetFormLocation = targetForm.Location;
                newLocation.X = targetFormLocation.X;
                newLocation.Y = targetFormLocation.Y + targetForm.Size.Height;
            }
            else
            {
                // Otherwise the form follows the screen caret, moved down by the size of a
                // negative IMEfontHeight.
                newLocation = m_screens.GetCaretLocation();
                int IMEfontHeight = IMEDisplayBehaviorInfo.IMEfontHeight;
                if ( IMEfontHeight < 0 )
                    newLocation.Y = newLocation.Y + System.Math.Abs(IMEfontHeight);

                // A caret within 50 pixels of the origin on both axes sends the form near the
                // top-right of the first working area. Example: a 1920-wide area at the origin and
                // a 300x80 form give (1520, 180).
                if ( newLocation.X <= 50 && newLocation.Y <= 50 )
                {
                    newLocation = new Point(
                        m_screens.WorkingAreas[0].Right - m_notifyForm.Size.Width - 100,
                        m_screens.WorkingAreas[0].Top + m_notifyForm.Size.Height + 100);
                }
            }

            // Every branch ends with the IME-form clamp, including the AVOID_TOO_LOW margin.
            m_notifyForm.SetLocation(dockScreenBoundry_IMEForm(newLocation, m_screens, m_notifyForm.Size));
        }


        /// <summary>
        /// Makes the next status show or location request reload the stored status position.
        /// </summary>
        public void Activate()
        {
            this.m_isFirstTimeSetStatusFormLocation = true;
        }

        /// <summary>
        /// Each of these detaches the handlers that the matching Register method attached.
        /// </summary>
        private void CancelRegOneDCandidateForm(ICandidateForm oneDCandidateForm)
        {
            // Removing a newly created delegate works because delegates compare equal when their
            // target and method match.
            oneDCandidateForm.BeforeShow -= new BeforeShowDelegate(this.OneDCandidateForm_BeforeShow);
            oneDCandidateForm.OnRequestSetLocation -= new RequestSetLocationDelegate(this.OneDCandidateForm_OnRequestSetLocation);
            oneDCandidateForm.OnRequestSetLocationWithoutParams -= new RequestSetLocationWithoutParamsDelegate(this.RelocateOneDCandidateFormBasedOnCompositionForm);
        }

        private void CancelRegTwoDCandidateForm(ICandidateForm twoDCandidateForm)
        {
            twoDCandidateForm.BeforeShow -= new BeforeShowDelegate(this.TwoDCandidateForm_BeforeShow);
            twoDCandidateForm.OnRequestSetLocation -= new RequestSetLocationDelegate(this.TwoDCandidateForm_OnRequestSetLocation);
            twoDCandidateForm.OnRequestSetLocationWithoutParams -= new RequestSetLocationWithoutParamsDelegate(this.TwoDCandidateForm_OnRequestSetLocationWithoutParams);
        }

        private void CancelRegCompositionForm(IGoingForm compositionForm)
        {
            compositionForm.OnRequestSetLocation -= new RequestSetLocationDelegate(this.CompositionForm_OnRequestSetLocation);
            compositionForm.OnMoveCompleted -= new MoveCompletedDelegate(this.CompositionForm_OnMoveCompleted);
        }

        private void CancelRegStatusForm(IGoingForm statusForm)
        {
            statusForm.BeforeShow -= new BeforeShowDelegate(this.StatusForm_BeforeShow);
            statusForm.OnRequestSetLocation -= new RequestSetLocationDelegate(this.StatusForm_OnRequestSetLocation);
            statusForm.OnMoveCompleted -= new MoveCompletedDelegate(this.StatusForm_OnMoveCompleted);
            // Reads the field, not the parameter; RegisterStatusForm calls this before it
            // reassigns m_statusForm, so both refer to the form being replaced.
            m_statusForm.SizeChanged -= new EventHandler(m_statusForm_SizeChanged);
            statusForm.VisibleChanged -= new EventHandler(m_statusForm_VisibleChanged);
        }


        private void CancelRegNotifyForm(IGoingForm notifyForm)
        {
            notifyForm.OnRequestSetLocation -= new RequestSetLocationDelegate(this.NotifyForm_OnRequestSetLocation);
        }
    }
}
