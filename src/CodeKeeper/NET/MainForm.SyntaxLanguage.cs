/*
 * Switches the code editor's syntax highlighting among a fixed set of twelve language keys, and
 * keeps the status bar label and the language submenu in step with that choice. SetSyntaxLanguage
 * first stores the requested name in the form field currentLanguage. It then runs an if/else chain
 * of exact string comparisons. Each matching branch sets the editor's SettingFile, writes a "Syn:
 * ..." label into a status bar item, checks one menu button and unchecks the other eleven. A name
 * that matches no branch gets "Syn: N/A" and no checked button, and every step after the field
 * assignment runs inside a try whose empty catch drops any exception.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace CodeKeeper.NET
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Takes one of twelve exact keys, each spelled like the EditControl static member it
        /// selects ("JavaIni" selects EditControl.JavaIni). The method returns nothing, so its
        /// result shows only in the editor, the status bar, the menu check marks and
        /// currentLanguage. Any other value takes the final else branch, including null, the empty
        /// string and a key in different letter case.
        /// </summary>
        private void SetSyntaxLanguage(string languageName)
        {
            // This runs before the try, so the field always holds the argument as passed, even
            // when a later step throws and the display still shows the previous language. An
            // unrecognised name such as "RubyIni", or null, is stored as it is and is not replaced
            // by a default.
            currentLanguage = languageName;
            // Everything that touches the editor or the DotNetBar items runs in here. The catch
            // below is empty, so an exception in any assignment skips the rest of that branch
            // without a message, and the assignments already made stay in effect. Any lookup of a
            // bar, item or sub-item by name that throws ends up in that catch, and so does any
            // failed cast to ButtonItem.
            try
            {
                // The branches are tried in a fixed order with string ==, which compares ordinally
                // and is case-sensitive, so only the exact key picks a branch. "CSharpIni" matches
                // here, but "csharpini", or "CSharpIni" with a trailing space, fails every test
                // and reaches the final else. A null argument compares unequal to each literal
                // without throwing and also reaches the else. Every branch has the same shape:
                // editor setting, status label, then the twelve check marks in one fixed button
                // order.
                if (currentLanguage == "CSharpIni")
                {
                    // Hands the editor the value exposed as EditControl.CSharpIni. This comes
                    // first in the branch, so the label and the menu change only after this
                    // assignment has completed without throwing.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.CSharpIni;
                    // The item sbLanguage on the bar named StatusBar shows a short display name,
                    // and every branch writes the prefix "Syn: " followed by the language, here
                    // "Syn: C#". The twelve lines after it check tbsCSharp and uncheck the other
                    // eleven buttons under mmView and mmLanguage, so when the branch completes
                    // exactly one entry is checked.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: C#";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "VBIni")
                {
                    // Key "VBIni" maps to EditControl.VBIni, but the button it checks is tbsVBNET,
                    // which is not named after the key. To add or rename a language, the key, the
                    // EditControl member, the label and the button name must each be changed by
                    // hand, because nothing in the code ties them together.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.VBIni;
                    // Label "Syn: VB.NET". In the block below, tbsVBNET, the second of the twelve
                    // buttons, is the one set to true. The twelve lines come in the same order in
                    // every branch, so the single true value is easy to spot when comparing
                    // branches.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: VB.NET";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "CPPIni")
                {
                    // Key "CPPIni" selects EditControl.CPPIni, and its button is tbsCPP, the third
                    // in the fixed list.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.CPPIni;
                    // Label "Syn: C/C++". This branch, like the others, does not clear all check
                    // marks first and then set one; it writes each of the twelve buttons
                    // explicitly. A button left out of one branch's list would therefore keep
                    // whatever check state it had before.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: C/C++";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "MFCIni")
                {
                    // Key "MFCIni" selects EditControl.MFCIni and checks tbsMFC, the fourth
                    // button.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.MFCIni;
                    // Label "Syn: MFC". The editor setting is assigned before this line, so if a
                    // switch from C/C++ to MFC makes that assignment throw, the label stays "Syn:
                    // C/C++" and tbsCPP stays checked, while currentLanguage already reads
                    // "MFCIni".
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: MFC";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "PLSQLIni")
                {
                    // Key "PLSQLIni" selects EditControl.PLSQLIni. Its check mark goes to tbsSQL,
                    // the fifth button, whose name drops the PL part of the key.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.PLSQLIni;
                    // Label "Syn: PL/SQL". The slash is only displayed text and takes no part in
                    // matching, which uses the key compared above.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: PL/SQL";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "VBScriptIni")
                {
                    // Key "VBScriptIni" selects EditControl.VBScriptIni and checks tbsVBScript,
                    // the sixth button. It is tested after "VBIni", but == needs the whole string
                    // to match, so the earlier VB test cannot catch "VBScriptIni" and the branch
                    // order does not change which branch runs.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.VBScriptIni;
                    // Label "Syn: VBScript". The two VB keys get labels of different form, so the
                    // label cannot be derived from the key prefix.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: VBScript";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "JScriptIni")
                {
                    // Key "JScriptIni" selects EditControl.JScriptIni and checks tbsJScript, the
                    // seventh button.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.JScriptIni;
                    // Label "Syn: JScript". Traced for "JScriptIni": currentLanguage becomes
                    // "JScriptIni", the six earlier comparisons fail, and this branch sets the
                    // editor, writes this label and leaves tbsJScript as the only checked entry.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: JScript";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "PHPIni")
                {
                    // Key "PHPIni" selects EditControl.PHPIni and checks tbsPHP, the eighth
                    // button.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.PHPIni;
                    // Label "Syn: PHP". Each cast to ButtonItem below needs the sub-item under
                    // mmLanguage to be that DotNetBar type. Any other item type makes the cast
                    // throw, the empty catch absorbs the exception, and the remaining check-mark
                    // lines of the branch do not run.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: PHP";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "IDLIni")
                {
                    // Key "IDLIni" selects EditControl.IDLIni and checks tbsIDL, the ninth button.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.IDLIni;
                    // Label "Syn: IDL". Every line here walks the chain from dotNetBarManager
                    // through Bars, Items and two levels of SubItems by string key, and no
                    // reference is kept between lines. If a bar or item is renamed elsewhere,
                    // these lookups fail at run time rather than at compile time.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: IDL";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "JavaIni")
                {
                    // Key "JavaIni" selects EditControl.JavaIni and checks tbsJava, the tenth
                    // button.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.JavaIni;
                    // Label "Syn: Java". The label is plain text written into the status item, so
                    // its wording can change without affecting matching or the menu.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: Java";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "HTMLIni")
                {
                    // Key "HTMLIni" selects EditControl.HTMLIni and checks tbsHTML, the eleventh
                    // button.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.HTMLIni;
                    // Label "Syn: HTML". Two calls in a row show how this works: "JavaIni" checks
                    // tbsJava, then "HTMLIni" sets tbsJava to false and tbsHTML to true in one
                    // pass, so no old check mark is left over.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: HTML";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = true;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
                else if (currentLanguage == "XMLIni")
                {
                    // Key "XMLIni" selects EditControl.XMLIni and checks tbsXML, the twelfth and
                    // last button. It is also the last named key tested before the fallback.
                    txtCode.SettingFile = Elnovik.Windows.Forms.Edit.EditControl.XMLIni;
                    // Label "Syn: XML". When this branch completes, the status bar and the menu
                    // match the editor setting, and currentLanguage holds "XMLIni".
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: XML";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = true;
                }
                else
                {
                    // An unknown name leaves SettingFile as it was and only turns colouring off.
                    // The branches above turn it on again through SettingFile.
                    txtCode.SyntaxColoringEnabled = false;
                    // The label becomes "Syn: N/A", and the lines below set all twelve buttons to
                    // false, so for an unknown key such as "RubyIni" no menu entry is checked. The
                    // editor keeps its previous SettingFile, while currentLanguage now holds
                    // "RubyIni", a name that no branch recognises.
                    dotNetBarManager.Bars["StatusBar"].Items["sbLanguage"].Text = "Syn: N/A";
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCSharp"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBNET"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsCPP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsMFC"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsSQL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsVBScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJScript"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsPHP"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsIDL"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsJava"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsHTML"]).Checked = false;
                    ((ButtonItem) dotNetBarManager.Bars["MainMenu"].Items["mmView"].SubItems["mmLanguage"].SubItems["tbsXML"]).Checked = false;
                }
            }
            catch
            {
            }
        }
    }
}
