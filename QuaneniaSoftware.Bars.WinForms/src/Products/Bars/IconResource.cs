/*
 * Icon keys: seven bar command kinds first, then common file and edit actions such as New, Cut and
 * Find.
 */
namespace QuaneniaSoftware.Products.Bars {
public enum IconResource {
BarButtonCommand,
BarPopupButtonCommand,
BarSplitButtonCommand,
BarExpanderButtonCommand,
BarLabelCommand,
BarTextBoxCommand,
BarComboBoxCommand,
FileNew,
FileOpen,
FileSave,
FilePrint,
FilePrintPreview,
EditUndo,
EditRedo,
EditCut,
EditCopy,
EditPaste,
EditDelete,
EditFind,
}
}
