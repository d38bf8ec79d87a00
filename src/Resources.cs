/// <summary>
///   一个强类型的资源类，用于查找本地化的字符串等。
/// </summary>
// 此类是由 StronglyTypedResourceBuilder
// 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
[global::System.CodeDom.Compiler.GeneratedCodeAttribute(
	"System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class Resources {
	
	private static global::System.Resources.ResourceManager resourceMan;
	
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	/// <summary>
	///   返回此类使用的缓存的 ResourceManager 实例。
	/// </summary>
	internal static global::System.Resources.ResourceManager GetResourceManager() {
		if (object.ReferenceEquals(resourceMan, null)) {
			global::System.Resources.ResourceManager temp =
				new global::System.Resources.ResourceManager(
					StringDecoder.GetString(94026628), typeof(Resources).Assembly);
			resourceMan = temp;
		}
		return resourceMan;
	}

	/// <summary>
	///   返回用于资源查找的区域性。
	/// </summary>
	internal static global::System.Globalization.CultureInfo GetCulture() {
		return resourceCulture;
	}

	/// <summary>
	///   设置用于资源查找的区域性。
	/// </summary>
	internal static void SetCulture(global::System.Globalization.CultureInfo value) {
		resourceCulture = value;
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage1() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94026725), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage2() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94026746), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage3() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94026696), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage4() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94026708), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage5() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94033177), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}

	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage6() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94025760), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage7() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94025787), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
	
	/// <summary>
	///   查找 System.Drawing.Bitmap 类型的本地化资源。
	/// </summary>
	internal static System.Drawing.Bitmap GetImage8() {
		object obj = GetResourceManager().GetObject(StringDecoder.GetString(94025732), resourceCulture);
		return ((System.Drawing.Bitmap)(obj));
	}
}
