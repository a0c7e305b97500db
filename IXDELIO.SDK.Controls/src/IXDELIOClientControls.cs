/*
 * Implements the public dialog interface by wrapping injected dialog objects. Each method opens a
 * monitoring scope that records its parameters and timing, calls Initialize on the client, and
 * then delegates to the picker, the login dialog or the edit dialog; Logout delegates to the
 * authorization service instead. Each dialog instance is injected once and reused for every call,
 * so any state a dialog keeps, such as the picker's stored selection, carries over between calls.
 * The overloads differ only in which arguments they pass on.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IXDELIO.SDK.Authorization;
using IXDELIO.Models;
using Galritra.Logging;

namespace IXDELIO.SDK.Controls
{
    class IXDELIOClientControls : IUOLClientControls
    {
        /// <summary>
        /// All six picker overloads share this one instance.
        /// </summary>
        private readonly EtimPickerDialog etimPickerDialog;
        private readonly LoginDialog loginDialog;
        private readonly IAuthorizationService authorizationService;
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        /// <summary>
        /// Initialize is called on this client at the start of each method, before any dialog or
        /// the authorization service is used.
        /// </summary>
        private readonly IUOLClient ixdelioClient;
        private readonly IXDELIOEditDialog ixdelioEditDialog;

        public IXDELIOClientControls(IMonitoredExecutionContext monitoredExecutionContext, IUOLClient ixdelioClient, LoginDialog loginDialog, EtimPickerDialog etimPickerDialog, IXDELIOEditDialog ixdelioEditDialog, IAuthorizationService authorizationService)
        {
            using (monitoredExecutionContext.MonitorConstructor<IXDELIOClientControls>())
            {
                this.ixdelioClient = ixdelioClient;
                this.loginDialog = loginDialog;
                this.authorizationService = authorizationService;
                this.etimPickerDialog = etimPickerDialog;
                this.ixdelioEditDialog = ixdelioEditDialog;
                this.monitoredExecutionContext = monitoredExecutionContext;
            }
        }

        /// <summary>
        /// With no owner, the picker calls ShowDialog without one and keeps the form's default
        /// 1600×1280 size.
        /// </summary>
        public EtimPickerDialogResult ShowEtimClassPickerDialog()
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowEtimClassPickerDialog)).WithTiming())
            {
                // Called on every invocation; this class keeps no flag to skip it after the first
                // call.
                ixdelioClient.Initialize();
                return etimPickerDialog.Show();
            }
        }

        /// <summary>
        /// Passing an owner makes the picker show its form modal to that window and size it from
        /// the working area of the owner's screen.
        /// </summary>
        public EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowEtimClassPickerDialog))
                .WithParameter(nameof(owner), owner).WithTiming())
            {
                ixdelioClient.Initialize();
                return etimPickerDialog.Show(owner);
            }
        }

        public EtimPickerDialogResult ShowEtimClassPickerDialog(string caption)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowEtimClassPickerDialog))
                .WithParameter(nameof(caption), caption).WithTiming())
            {
                ixdelioClient.Initialize();
                // Passed by name because caption is Show's second parameter; owner, query and
                // filters keep their null defaults.
                return etimPickerDialog.Show(caption: caption);
            }
        }
        public EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner, string caption)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowEtimClassPickerDialog))
                .WithParameter(nameof(owner), owner).WithParameter(nameof(caption), caption).WithTiming())
            {
                ixdelioClient.Initialize();
                return etimPickerDialog.Show(owner, caption: caption);
            }
        }
        /// <summary>
        /// The query is appended to the search URL as the q parameter when it is non-empty.
        /// </summary>
        public EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner, string caption, string query)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowEtimClassPickerDialog))
                .WithParameter(nameof(owner), owner).WithParameter(nameof(caption), caption)
                .WithParameter(nameof(query), query).WithTiming())
            {
                ixdelioClient.Initialize();
                return etimPickerDialog.Show(owner, caption, query);
            }
        }

        /// <summary>
        /// Filters are appended to the search URL as the filter parameter when non-empty. This is
        /// the only picker overload that passes on all four arguments.
        /// </summary>
        public EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner, string caption, string query, string filters)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowEtimClassPickerDialog))
                .WithParameter(nameof(owner), owner).WithParameter(nameof(caption), caption)
                .WithParameter(nameof(query), query).WithParameter(nameof(filters), filters).WithTiming())
            {
                ixdelioClient.Initialize();
                return etimPickerDialog.Show(owner, caption, query, filters);
            }
        }

        /// <summary>
        /// The login overloads mirror the picker ones, passing owner and caption to the injected
        /// login dialog.
        /// </summary>
        public LoginDialogResult ShowLoginDialog()
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowLoginDialog)).WithTiming())
            {
                ixdelioClient.Initialize();
                return loginDialog.Show();
            }
        }

        public LoginDialogResult ShowLoginDialog(IWin32Window owner)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowLoginDialog)).WithParameter(nameof(owner), owner).WithTiming())
            {
                ixdelioClient.Initialize();
                return loginDialog.Show(owner);
            }
        }

        public LoginDialogResult ShowLoginDialog(string caption)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowLoginDialog)).WithParameter(nameof(caption), caption).WithTiming())
            {
                ixdelioClient.Initialize();
                // Passed by name, so the caption is the only argument given.
                return loginDialog.Show(caption: caption);
            }
        }

        public LoginDialogResult ShowLoginDialog(IWin32Window owner, string caption)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowLoginDialog))
                .WithParameter(nameof(owner), owner).WithParameter(nameof(caption), caption).WithTiming())
            {
                ixdelioClient.Initialize();
                return loginDialog.Show(owner, caption);
            }
        }

        /// <summary>
        /// Logout goes to the authorization service rather than to a dialog.
        /// </summary>
        public void Logout()
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(Logout)).WithTiming())
            {
                ixdelioClient.Initialize();
                authorizationService.Logout();
            }
        }

        /// <summary>
        /// The filters sequence goes unchanged to the edit dialog and is also recorded as a
        /// monitoring parameter.
        /// </summary>
        public IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowIXDELIOEditDialog))
                .WithParameter(nameof(filters), filters).WithTiming())
            {
                ixdelioClient.Initialize();
                return ixdelioEditDialog.Show(filters);
            }
        }

        public IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters, IWin32Window owner)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowIXDELIOEditDialog))
                .WithParameter(nameof(filters), filters).WithParameter(nameof(owner), owner).WithTiming())
            {
                ixdelioClient.Initialize();
                return ixdelioEditDialog.Show(filters, owner);
            }
        }

        public IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters, string caption)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowIXDELIOEditDialog))
                .WithParameter(nameof(filters), filters).WithParameter(nameof(caption), caption).WithTiming())
            {
                ixdelioClient.Initialize();
                // Passed by name, so only filters and caption are given and owner is left out.
                return ixdelioEditDialog.Show(filters, caption: caption);
            }
        }

        /// <summary>
        /// The fullest edit overload, passing filters, owner and caption in order.
        /// </summary>
        public IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters, IWin32Window owner, string caption)
        {
            using (monitoredExecutionContext.MonitorMethod<IXDELIOClientControls>(nameof(ShowIXDELIOEditDialog))
                .WithParameter(nameof(filters), filters).WithParameter(nameof(owner), owner)
                .WithParameter(nameof(caption), caption).WithTiming())
            {
                ixdelioClient.Initialize();
                return ixdelioEditDialog.Show(filters, owner, caption);
            }
        }
    }
}
