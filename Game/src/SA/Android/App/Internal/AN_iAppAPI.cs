/*
 * Declares the operations that show, update and hide progress dialogs and alert dialogs, leaving
 * how they are done to implementers.
 */
namespace SA.Android.App.Internal {

	public interface AN_iAppAPI  {

		//Progress Dialog
		void ProgressDialogShow (AN_ProgressDialog dialog);
		void ProgressDialogHide (AN_ProgressDialog dialog);
		void ProgressDialogUpdate(AN_ProgressDialog dialog);


		//AlertDialog
		void AlertDialogShow (AN_AlertDialog dialog, System.Action<AN_AlertDialog.AN_AlertDialogCloseInfo> callback);
		void AlertDialogHide (AN_AlertDialog dialog);
	}
			
}
