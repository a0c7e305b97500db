// Stand-in for the host's UI API (Autodesk.Revit.UI.TaskDialog): a plain modal WinForms dialog that shows the
// title, main instruction, main content and expanded content, one button per command link and per common
// button, and returns the button the user pressed. Closing the window answers Cancel.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Autodesk.Revit.UI
{
    public enum TaskDialogIcon
    {
        TaskDialogIconNone,
        TaskDialogIconWarning,
        TaskDialogIconError,
        TaskDialogIconInformation,
        TaskDialogIconShield
    }

    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Yes = 2,
        No = 4,
        Cancel = 8,
        Retry = 16,
        Close = 32
    }

    public enum TaskDialogCommandLinkId
    {
        CommandLink1 = 1001,
        CommandLink2 = 1002,
        CommandLink3 = 1003,
        CommandLink4 = 1004
    }

    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Retry = 4,
        Yes = 6,
        No = 7,
        Close = 8,
        CommandLink1 = 1001,
        CommandLink2 = 1002,
        CommandLink3 = 1003,
        CommandLink4 = 1004
    }

    public class TaskDialog
    {
        private static readonly (TaskDialogCommonButtons Button, TaskDialogResult Result, string Text)[] CommonButtonOrder =
        {
            (TaskDialogCommonButtons.Ok, TaskDialogResult.Ok, "OK"),
            (TaskDialogCommonButtons.Yes, TaskDialogResult.Yes, "Yes"),
            (TaskDialogCommonButtons.No, TaskDialogResult.No, "No"),
            (TaskDialogCommonButtons.Retry, TaskDialogResult.Retry, "Retry"),
            (TaskDialogCommonButtons.Cancel, TaskDialogResult.Cancel, "Cancel"),
            (TaskDialogCommonButtons.Close, TaskDialogResult.Close, "Close")
        };

        private readonly List<(TaskDialogCommandLinkId Id, string MainContent, string SupportingContent)> commandLinks =
            new List<(TaskDialogCommandLinkId, string, string)>();

        public TaskDialog(string title)
        {
            Title = title;
        }

        public string Title { get; set; }
        public string MainInstruction { get; set; }
        public string MainContent { get; set; }
        public string ExpandedContent { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public TaskDialogResult DefaultButton { get; set; }

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent)
        {
            AddCommandLink(id, mainContent, null);
        }

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent)
        {
            commandLinks.RemoveAll(link => link.Id == id);
            commandLinks.Add((id, mainContent, supportingContent));
        }

        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            return new TaskDialog(title) { MainInstruction = mainInstruction }.Show();
        }

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons)
        {
            return new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();
        }

        /// <summary>Shows the dialog modally and returns the pressed button.</summary>
        public TaskDialogResult Show()
        {
            using (var form = new Form
            {
                Text = Title,
                StartPosition = FormStartPosition.CenterScreen,
                Width = 520,
                Height = 420,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false
            })
            {
                var result = TaskDialogResult.Cancel;
                var layout = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    FlowDirection = FlowDirection.TopDown,
                    WrapContents = false,
                    AutoScroll = true
                };
                if (MainIcon != TaskDialogIcon.TaskDialogIconNone)
                {
                    // The icon is shown as a label holding the icon's name (for example "Warning"
                    // for TaskDialogIconWarning), unlike Revit's task dialog, which draws the
                    // matching system icon.
                    layout.Controls.Add(new Label { Name = "icon", AutoSize = true, Text = MainIcon.ToString().Replace("TaskDialogIcon", string.Empty) });
                }
                if (!string.IsNullOrEmpty(MainInstruction))
                {
                    layout.Controls.Add(new Label
                    {
                        Name = "mainInstruction", Text = MainInstruction, AutoSize = true, MaximumSize = new Size(480, 0),
                        Font = new Font(Control.DefaultFont, FontStyle.Bold)
                    });
                }
                if (!string.IsNullOrEmpty(MainContent))
                {
                    layout.Controls.Add(new Label { Name = "mainContent", Text = MainContent, AutoSize = true, MaximumSize = new Size(480, 0) });
                }
                foreach (var link in commandLinks)
                {
                    var linkId = link.Id;
                    // The supporting content goes on a second line of the same button in the same
                    // font, unlike Revit's task dialog, which sets it under the command link's
                    // main text in smaller type.
                    var linkButton = new System.Windows.Forms.Button
                    {
                        Name = linkId.ToString(),
                        Text = string.IsNullOrEmpty(link.SupportingContent) ? link.MainContent : link.MainContent + Environment.NewLine + link.SupportingContent,
                        AutoSize = true,
                        MaximumSize = new Size(480, 0),
                        TextAlign = ContentAlignment.MiddleLeft
                    };
                    linkButton.Click += (sender, e) =>
                    {
                        result = (TaskDialogResult)(int)linkId;
                        form.Close();
                    };
                    layout.Controls.Add(linkButton);
                }
                if (!string.IsNullOrEmpty(ExpandedContent))
                {
                    // The expanded content is always shown here as a read-only text box, unlike
                    // Revit's task dialog, which hides it until the user opens its details
                    // control.
                    layout.Controls.Add(new System.Windows.Forms.TextBox
                    {
                        Name = "expandedContent", Text = ExpandedContent, Multiline = true, ReadOnly = true,
                        ScrollBars = ScrollBars.Both, Width = 470, Height = 160
                    });
                }

                var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
                // Without common buttons and command links the dialog still offers Close.
                var common = CommonButtons == TaskDialogCommonButtons.None && commandLinks.Count == 0
                    ? TaskDialogCommonButtons.Close
                    : CommonButtons;
                for (var i = CommonButtonOrder.Length - 1; i >= 0; i--)
                {
                    var entry = CommonButtonOrder[i];
                    if ((common & entry.Button) == 0)
                    {
                        continue;
                    }
                    var button = new System.Windows.Forms.Button { Name = entry.Result.ToString(), Text = entry.Text };
                    var buttonResult = entry.Result;
                    button.Click += (sender, e) =>
                    {
                        result = buttonResult;
                        form.Close();
                    };
                    buttons.Controls.Add(button);
                    // Only a common button can become the default in this stub; a command link
                    // result given as DefaultButton is ignored, unlike Revit, where a command link
                    // can be the default.
                    if (buttonResult == DefaultButton)
                    {
                        form.AcceptButton = button;
                    }
                }

                form.Controls.Add(layout);
                form.Controls.Add(buttons);
                layout.BringToFront();
                form.ShowDialog();
                return result;
            }
        }
    }
}
