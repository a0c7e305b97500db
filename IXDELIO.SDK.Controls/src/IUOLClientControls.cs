/*
 * Declares the public dialog entry points: overloads for an ETIM class picker, a login dialog and
 * an edit dialog over CAD filter results, plus a logout call. Owner, caption, query and filters
 * are optional extras added on top of each base overload.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using IXDELIO.Models;

namespace IXDELIO.SDK.Controls
{
    public interface IUOLClientControls
    {
        EtimPickerDialogResult ShowEtimClassPickerDialog();
        EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner);
        EtimPickerDialogResult ShowEtimClassPickerDialog(string caption);
        EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner, string caption);
        EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner, string caption, string query);
        EtimPickerDialogResult ShowEtimClassPickerDialog(IWin32Window owner, string caption, string query, string filters);
        LoginDialogResult ShowLoginDialog();
        LoginDialogResult ShowLoginDialog(IWin32Window owner);
        LoginDialogResult ShowLoginDialog(string caption);
        /// <summary>
        /// Unlike the dialog members around it, Logout takes no owner or caption and returns
        /// nothing.
        /// </summary>
        void Logout();
        LoginDialogResult ShowLoginDialog(IWin32Window owner, string caption);
        IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters);
        IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters, IWin32Window owner);
        IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters, string caption);
        IXDELIOEditDialogResult ShowIXDELIOEditDialog(IEnumerable<CADFilterResult> filters, IWin32Window owner, string caption);
    }
}
