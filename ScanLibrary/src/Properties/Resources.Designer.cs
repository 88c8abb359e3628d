namespace ScanLibrary.Properties {
    /// <summary>
    ///   Trieda prostriedku so silnym typom na vyhľadávanie reťazcov podľa jazyka atď.
    /// </summary>
    // Táto trieda bola automaticky vygenerovaná triedou StronglyTypedResourceBuilder
    // pomocou nástroja, napríklad ResGen alebo Visual Studio.
    // Ak chcete pridať alebo odstrániť člen, upravte svoj súbor .ResX a potom
    // spustite nástroj ResGen s možnosťou /str alebo znova zostavte svoj projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Vráti triedu ResourceManager použitú touto triedou.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ScanLibrary.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Prepisuje aktuálnu vlastnosť CurrentUICulture aktuálneho vlákna na všetky
        ///   preklady vyhľadávania prostriedkov pomocou tejto triedy prostriedkov so silným typom.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Back.
        /// </summary>
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Cancel.
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Color_BlackWhite.
        /// </summary>
        public static string Color_BlackWhite {
            get {
                return ResourceManager.GetString("Color_BlackWhite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Color_Color.
        /// </summary>
        public static string Color_Color {
            get {
                return ResourceManager.GetString("Color_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Color_GrayScale.
        /// </summary>
        public static string Color_GrayScale {
            get {
                return ResourceManager.GetString("Color_GrayScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Ex_StornoOperationOrScannerNotReady.
        /// </summary>
        public static string Ex_StornoOperationOrScannerNotReady {
            get {
                return ResourceManager.GetString("Ex_StornoOperationOrScannerNotReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci ImageColorType.
        /// </summary>
        public static string ImageColorType {
            get {
                return ResourceManager.GetString("ImageColorType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Info.
        /// </summary>
        public static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci JustOneScanner.
        /// </summary>
        public static string JustOneScanner {
            get {
                return ResourceManager.GetString("JustOneScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci ListOfScannedDocuments.
        /// </summary>
        public static string ListOfScannedDocuments {
            get {
                return ResourceManager.GetString("ListOfScannedDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_1_BackSide.
        /// </summary>
        public static string Mess_1_BackSide {
            get {
                return ResourceManager.GetString("Mess_1_BackSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_1_FrontSide.
        /// </summary>
        public static string Mess_1_FrontSide {
            get {
                return ResourceManager.GetString("Mess_1_FrontSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_1_Insert.
        /// </summary>
        public static string Mess_1_Insert {
            get {
                return ResourceManager.GetString("Mess_1_Insert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_1_OneSide.
        /// </summary>
        public static string Mess_1_OneSide {
            get {
                return ResourceManager.GetString("Mess_1_OneSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_2_1_Select.
        /// </summary>
        public static string Mess_2_1_Select {
            get {
                return ResourceManager.GetString("Mess_2_1_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_2_2_Select.
        /// </summary>
        public static string Mess_2_2_Select {
            get {
                return ResourceManager.GetString("Mess_2_2_Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_3_Confirm.
        /// </summary>
        public static string Mess_3_Confirm {
            get {
                return ResourceManager.GetString("Mess_3_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_Skip_Doc.
        /// </summary>
        public static string Mess_Skip_Doc {
            get {
                return ResourceManager.GetString("Mess_Skip_Doc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Mess_Skip_Side.
        /// </summary>
        public static string Mess_Skip_Side {
            get {
                return ResourceManager.GetString("Mess_Skip_Side", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci MessB_Oversized_1.
        /// </summary>
        public static string MessB_Oversized_1 {
            get {
                return ResourceManager.GetString("MessB_Oversized_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci MessB_Oversized_2.
        /// </summary>
        public static string MessB_Oversized_2 {
            get {
                return ResourceManager.GetString("MessB_Oversized_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Next.
        /// </summary>
        public static string Next {
            get {
                return ResourceManager.GetString("Next", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci No.
        /// </summary>
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci OK.
        /// </summary>
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Resolution.
        /// </summary>
        public static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Rotate_Left.
        /// </summary>
        public static string Rotate_Left {
            get {
                return ResourceManager.GetString("Rotate_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Rotate_Right.
        /// </summary>
        public static string Rotate_Right {
            get {
                return ResourceManager.GetString("Rotate_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Scanner.
        /// </summary>
        public static string Scanner {
            get {
                return ResourceManager.GetString("Scanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci SCANNER_NOT_FOUND.
        /// </summary>
        public static string SCANNER_NOT_FOUND {
            get {
                return ResourceManager.GetString("SCANNER_NOT_FOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci ScanParameters.
        /// </summary>
        public static string ScanParameters {
            get {
                return ResourceManager.GetString("ScanParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci SelectScanner.
        /// </summary>
        public static string SelectScanner {
            get {
                return ResourceManager.GetString("SelectScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci SelectScannWin.
        /// </summary>
        public static string SelectScannWin {
            get {
                return ResourceManager.GetString("SelectScannWin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Skip.
        /// </summary>
        public static string Skip {
            get {
                return ResourceManager.GetString("Skip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Step.
        /// </summary>
        public static string Step {
            get {
                return ResourceManager.GetString("Step", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Title_ScanWindow.
        /// </summary>
        public static string Title_ScanWindow {
            get {
                return ResourceManager.GetString("Title_ScanWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Warning.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci WhatDeviceUse.
        /// </summary>
        public static string WhatDeviceUse {
            get {
                return ResourceManager.GetString("WhatDeviceUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vyhľadá preložený reťazec zodpovedajúci Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
