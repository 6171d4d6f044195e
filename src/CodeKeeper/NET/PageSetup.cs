/*
 * Opens the standard page setup dialog, filled in from a TX TextControl's page size and margins,
 * and writes the user's choices back to the control only on OK. Orientation is inferred from the
 * page shape, and the size is matched against the default printer's paper list. Any exception is
 * shown in a message box and leaves the control unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace CodeKeeper.NET
{
	/// <summary>
	/// Summary description for PageSetup.
	/// </summary>
	public class PageSetup
	{
		public void		ShowDialog(TXTextControl.TextControl tx)
		{
			bool	isLandscapeOrientation;
			// A square page counts as portrait.
			isLandscapeOrientation = tx.PageSize.Width > tx.PageSize.Height;
			PageSetupDialog	dlg = new PageSetupDialog();
			try
			{
				dlg.PageSettings = new PageSettings();
			
				// Sizes are matched in portrait form, e.g. a landscape page of 1100×850 is looked
				// up as 850×1100.
				dlg.PageSettings.PaperSize = GetCorrectedPaperSize(tx.PageSize, isLandscapeOrientation);
				// The dialog converts the hundredths of an inch to millimetres itself in metric regions.
				dlg.PageSettings.Margins = new Margins( 
					tx.PageMargins.Left, tx.PageMargins.Right, 
					tx.PageMargins.Top, tx.PageMargins.Bottom );
				dlg.PageSettings.Landscape = isLandscapeOrientation; 
			
				if(dlg.ShowDialog() == DialogResult.OK)
				{
					//take over the settings
					isLandscapeOrientation = dlg.PageSettings.Landscape;

					// The dialog's PaperSize stays portrait, so for landscape the width and height
					// are swapped back before they go to the control.
					if ( isLandscapeOrientation) 
					{
						tx.PageSize = new Size(dlg.PageSettings.PaperSize.Height, dlg.PageSettings.PaperSize.Width);
					} 
					else 
					{
						tx.PageSize = new Size(dlg.PageSettings.PaperSize.Width, dlg.PageSettings.PaperSize.Height);
					}

					// Arguments here go left, top, right, bottom, while the Margins call above
					// takes left, right, top, bottom.
					tx.PageMargins = new TXTextControl.PageMargins ( dlg.PageSettings.Margins.Left, 
						dlg.PageSettings.Margins.Top, dlg.PageSettings.Margins.Right,  
						dlg.PageSettings.Margins.Bottom );
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("Error setting page size or margins.\r\n\r\n" 
					+ ex.ToString());
			}
		}

		private PaperSize GetCorrectedPaperSize( Size 
			paperSize , bool 
			isSizeLandscapeOriented)
		{
			// A new PrintDocument lists the paper sizes of the default printer.
			PrintDocument printDoc = new PrintDocument();
			if ( isSizeLandscapeOriented)
			{
				paperSize = new Size ( paperSize.Height, paperSize.Width);
			}

			foreach(PaperSize aPaperSize in printDoc.PrinterSettings.PaperSizes )
			{
				// An absolute difference of 0 means an exact match on both sides. The first entry
				// that matches wins, and null is returned if none does.
				if(Math.Abs(aPaperSize.Height - paperSize.Height) == 0
					&& Math.Abs(aPaperSize.Width - paperSize.Width) == 0)
			
				return aPaperSize;
			}
			return null;
		}
	}
}
