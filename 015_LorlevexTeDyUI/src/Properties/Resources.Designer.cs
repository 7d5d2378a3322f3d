namespace Lorlevex.TeDy.UI.Properties {
    /// <summary>
    ///   Một lớp tài nguyên mạnh mẽ kiểu để tra cứu các chuỗi đã được bản địa hóa, v.v.
    /// </summary>
    // Lớp này được tạo tự động bởi lớp StronglyTypedResourceBuilder
    // thông qua một công cụ như ResGen hoặc Visual Studio.
    // Để thêm hoặc loại bỏ một thành viên, hãy chỉnh sửa tệp .ResX và sau đó chạy lại ResGen
    // với tùy chọn /str hoặc xây dựng lại dự án VS của bạn.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Trả về phiên bản ResourceManager được lưu trong bộ nhớ đệm bởi lớp này.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lorlevex.TeDy.UI.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Ghi đè thuộc tính CurrentUICulture của luồng hiện tại cho tất cả
        ///   các tra cứu tài nguyên có sử dụng lớp tài nguyên mạnh mẽ kiểu này.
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
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Config.
        /// </summary>
        public static string Config {
            get {
                return ResourceManager.GetString("Config", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như ConfigPath.
        /// </summary>
        public static string ConfigPath {
            get {
                return ResourceManager.GetString("ConfigPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như DbPath.
        /// </summary>
        public static string DbPath {
            get {
                return ResourceManager.GetString("DbPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như DefaultProjectsDirectory.
        /// </summary>
        public static string DefaultProjectsDirectory {
            get {
                return ResourceManager.GetString("DefaultProjectsDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Enabled.
        /// </summary>
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Language.
        /// </summary>
        public static string Language {
            get {
                return ResourceManager.GetString("Language", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như LogDirectory.
        /// </summary>
        public static string LogDirectory {
            get {
                return ResourceManager.GetString("LogDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Chỉnh sửa [Ngôn ngữ], [Tùy chọn] hoặc [Mô-đun tính toán tùy chỉnh] yêu cầu khởi động lại..
        /// </summary>
        public static string MIPChangeLangMessage {
            get {
                return ResourceManager.GetString("MIPChangeLangMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Lỗi.
        /// </summary>
        public static string MIPError {
            get {
                return ResourceManager.GetString("MIPError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Không thể mở được thông số mô hình của [{0}] do đường dẫn của tệp cấu hình [{1}] không chính xác..
        /// </summary>
        public static string MIPErrorMessage {
            get {
                return ResourceManager.GetString("MIPErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Tệp dự án đã tồn tại trong "{Thư mục lựa chọn}".
        /// </summary>
        public static string MIPErrorMessage1 {
            get {
                return ResourceManager.GetString("MIPErrorMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Thư mục dự án mô-đun không được rỗng!.
        /// </summary>
        public static string MIPErrorMessage2 {
            get {
                return ResourceManager.GetString("MIPErrorMessage2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như &lt;Information&gt;.
        /// </summary>
        public static string MIPInfos {
            get {
                return ResourceManager.GetString("MIPInfos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Đã lưu thành công!.
        /// </summary>
        public static string MIPSettingsSaveMessage {
            get {
                return ResourceManager.GetString("MIPSettingsSaveMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như &lt;Warning&gt;.
        /// </summary>
        public static string MIPWarning {
            get {
                return ResourceManager.GetString("MIPWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Bạn có muốn lưu thông số mô hình của [{0}]？.
        /// </summary>
        public static string MIPWarningMessage {
            get {
                return ResourceManager.GetString("MIPWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Cấu hình mô-đun.
        /// </summary>
        public static string ModuleConfig {
            get {
                return ResourceManager.GetString("ModuleConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như ModuleId.
        /// </summary>
        public static string ModuleId {
            get {
                return ResourceManager.GetString("ModuleId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Thông tin mô-đun.
        /// </summary>
        public static string ModuleInfos {
            get {
                return ResourceManager.GetString("ModuleInfos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Không tìm thấy tệp cấu hình của mô-đun [{0}]: [{1}].
        /// </summary>
        public static string MUCError {
            get {
                return ResourceManager.GetString("MUCError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Tên mô-đun không thể bỏ qua hoặc tên mô-đun song song trong tệp tiến trình tùy chỉnh..
        /// </summary>
        public static string MUCError1 {
            get {
                return ResourceManager.GetString("MUCError1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Nhóm mô đun tính toán chỉ có thể có một mô đun. Nội dung comment: Mô đun bị ghi đè.
        /// </summary>
        public static string MUCError2 {
            get {
                return ResourceManager.GetString("MUCError2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như ModuleId không thể bỏ qua hoặc {0} song song trong tệp tiến trình tùy chỉnh..
        /// </summary>
        public static string MUCError3 {
            get {
                return ResourceManager.GetString("MUCError3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Giá trị mặc định {0} có thể không thể bỏ qua..
        /// </summary>
        public static string MUCError4 {
            get {
                return ResourceManager.GetString("MUCError4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Không đọc được tệp cài đặt người dùng [{0}].
        /// </summary>
        public static string MUCError5 {
            get {
                return ResourceManager.GetString("MUCError5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Lưu cài đặt khi thoát.
        /// </summary>
        public static string SaveSettingsOnExit {
            get {
                return ResourceManager.GetString("SaveSettingsOnExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Tuỳ chỉnh cài đặt.
        /// </summary>
        public static string SaveUserSettings {
            get {
                return ResourceManager.GetString("SaveUserSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Đường dẫn tác vụ.
        /// </summary>
        public static string TaskPaths {
            get {
                return ResourceManager.GetString("TaskPaths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Điều chỉnh.
        /// </summary>
        public static string TaskPathsAdd {
            get {
                return ResourceManager.GetString("TaskPathsAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Xóa bỏ.
        /// </summary>
        public static string TaskPathsDel {
            get {
                return ResourceManager.GetString("TaskPathsDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như TedyDirectory.
        /// </summary>
        public static string TedyDirectory {
            get {
                return ResourceManager.GetString("TedyDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Chủ đề.
        /// </summary>
        public static string Theme {
            get {
                return ResourceManager.GetString("Theme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như Thiết lập thói quen.
        /// </summary>
        public static string UserSetting {
            get {
                return ResourceManager.GetString("UserSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Tra cứu một chuỗi được bản địa hóa tương tự như UserSettingsDirectory.
        /// </summary>
        public static string UserSettingsDirectory {
            get {
                return ResourceManager.GetString("UserSettingsDirectory", resourceCulture);
            }
        }
    }
}
