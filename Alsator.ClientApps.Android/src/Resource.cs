#pragma warning disable 1591

namespace Alsator.ClientApps.Android
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
		}
		
		public partial class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		public partial class Color
		{
			public const int AliceBlue = 2130968620;
			
			public const int AntiqueWhite = 2130968610;
			
			public const int Aqua = 2130968700;
			
			public const int Aquamarine = 2130968673;
			
			public const int Azure = 2130968618;
			
			public const int Beige = 2130968615;
			
			public const int Bisque = 2130968589;
			
			public const int Black = 2130968715;
			
			public const int BlanchedAlmond = 2130968587;
			
			public const int Blue = 2130968711;
			
			public const int BlueViolet = 2130968666;
			
			public const int Brown = 2130968654;
			
			public const int BurlyWood = 2130968628;
			
			public const int CadetBlue = 2130968684;
			
			public const int Chartreuse = 2130968674;
			
			public const int Chocolate = 2130968638;
			
			public const int Coral = 2130968599;
			
			public const int CornflowerBlue = 2130968683;
			
			public const int Cornsilk = 2130968583;
			
			public const int Crimson = 2130968631;
			
			public const int Cyan = 2130968701;
			
			public const int DarkBlue = 2130968713;
			
			public const int DarkCyan = 2130968707;
			
			public const int DarkGoldenrod = 2130968646;
			
			public const int DarkGray = 2130968653;
			
			public const int DarkGreen = 2130968710;
			
			public const int DarkKhaki = 2130968643;
			
			public const int DarkMagenta = 2130968664;
			
			public const int DarkOliveGreen = 2130968685;
			
			public const int DarkOrange = 2130968598;
			
			public const int DarkOrchid = 2130968657;
			
			public const int DarkRed = 2130968665;
			
			public const int DarkSalmon = 2130968625;
			
			public const int DarkSeaGreen = 2130968662;
			
			public const int DarkSlateBlue = 2130968688;
			
			public const int DarkSlateGray = 2130968694;
			
			public const int DarkTurquoise = 2130968705;
			
			public const int DarkViolet = 2130968659;
			
			public const int DeepPink = 2130968603;
			
			public const int DeepSkyBlue = 2130968706;
			
			public const int DimGray = 2130968681;
			
			public const int DodgerBlue = 2130968698;
			
			public const int FireBrick = 2130968647;
			
			public const int FloralWhite = 2130968581;
			
			public const int ForestGreen = 2130968696;
			
			public const int Fuchsia = 2130968604;
			
			public const int Gainsboro = 2130968630;
			
			public const int GhostWhite = 2130968612;
			
			public const int Gold = 2130968593;
			
			public const int Goldenrod = 2130968633;
			
			public const int Gray = 2130968669;
			
			public const int Green = 2130968709;
			
			public const int GreenYellow = 2130968651;
			
			public const int Honeydew = 2130968619;
			
			public const int HotPink = 2130968600;
			
			public const int IndianRed = 2130968640;
			
			public const int Indigo = 2130968686;
			
			public const int Ivory = 2130968577;
			
			public const int Khaki = 2130968621;
			
			public const int Lavender = 2130968626;
			
			public const int LavenderBlush = 2130968585;
			
			public const int LawnGreen = 2130968675;
			
			public const int LemonChiffon = 2130968582;
			
			public const int LightBlue = 2130968652;
			
			public const int LightCoral = 2130968622;
			
			public const int LightCyan = 2130968627;
			
			public const int LightGoldenrodYellow = 2130968608;
			
			public const int LightGreen = 2130968661;
			
			public const int LightGrey = 2130968636;
			
			public const int LightPink = 2130968595;
			
			public const int LightSalmon = 2130968597;
			
			public const int LightSeaGreen = 2130968697;
			
			public const int LightSkyBlue = 2130968667;
			
			public const int LightSlateGray = 2130968677;
			
			public const int LightSteelBlue = 2130968649;
			
			public const int LightYellow = 2130968578;
			
			public const int Lime = 2130968703;
			
			public const int LimeGreen = 2130968693;
			
			public const int Linen = 2130968609;
			
			public const int Magenta = 2130968605;
			
			public const int Maroon = 2130968672;
			
			public const int MediumAquamarine = 2130968682;
			
			public const int MediumBlue = 2130968712;
			
			public const int MediumOrchid = 2130968645;
			
			public const int MediumPurple = 2130968660;
			
			public const int MediumSeaGreen = 2130968692;
			
			public const int MediumSlateBlue = 2130968676;
			
			public const int MediumSpringGreen = 2130968704;
			
			public const int MediumTurquoise = 2130968687;
			
			public const int MediumVioletRed = 2130968641;
			
			public const int MidnightBlue = 2130968699;
			
			public const int MintCream = 2130968613;
			
			public const int MistyRose = 2130968588;
			
			public const int Moccasin = 2130968590;
			
			public const int NavajoWhite = 2130968591;
			
			public const int Navy = 2130968714;
			
			public const int OldLace = 2130968607;
			
			public const int Olive = 2130968670;
			
			public const int OliveDrab = 2130968679;
			
			public const int Orange = 2130968596;
			
			public const int OrangeRed = 2130968602;
			
			public const int Orchid = 2130968634;
			
			public const int PaleGoldenrod = 2130968623;
			
			public const int PaleGreen = 2130968658;
			
			public const int PaleTurquoise = 2130968650;
			
			public const int PaleVioletRed = 2130968632;
			
			public const int PapayaWhip = 2130968586;
			
			public const int PeachPuff = 2130968592;
			
			public const int Peru = 2130968639;
			
			public const int Pink = 2130968594;
			
			public const int Plum = 2130968629;
			
			public const int PowderBlue = 2130968648;
			
			public const int Purple = 2130968671;
			
			public const int Red = 2130968606;
			
			public const int RosyBrown = 2130968644;
			
			public const int RoyalBlue = 2130968690;
			
			public const int SaddleBrown = 2130968663;
			
			public const int Salmon = 2130968611;
			
			public const int SandyBrown = 2130968617;
			
			public const int SeaGreen = 2130968695;
			
			public const int Seashell = 2130968584;
			
			public const int Sienna = 2130968655;
			
			public const int Silver = 2130968642;
			
			public const int SkyBlue = 2130968668;
			
			public const int SlateBlue = 2130968680;
			
			public const int SlateGray = 2130968678;
			
			public const int Snow = 2130968580;
			
			public const int SpringGreen = 2130968702;
			
			public const int SteelBlue = 2130968689;
			
			public const int Tan = 2130968637;
			
			public const int Teal = 2130968708;
			
			public const int Thistle = 2130968635;
			
			public const int Tomato = 2130968601;
			
			public const int Turquoise = 2130968691;
			
			public const int Violet = 2130968624;
			
			public const int Wheat = 2130968616;
			
			public const int White = 2130968576;
			
			public const int WhiteSmoke = 2130968614;
			
			public const int Yellow = 2130968579;
			
			public const int YellowGreen = 2130968656;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public partial class Drawable
		{
			
			public const int AppIcon_Rounded = 2130837504;
			
			public const int CancelDownload = 2130837505;
			
			public const int DownloadProgressBar = 2130837506;
			
			public const int goBtn = 2130837507;
			
			public const int Icon = 2130837508;
			
			public const int Icon152 = 2130837509;
			
			public const int PlayButtonWithArrow = 2130837510;
			
			public const int Rajnikanth = 2130837511;
			
			public const int splash = 2130837512;
			
			public const int splash2x = 2130837513;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			public const int BtnPlay = 2131165195;
			
			public const int BtnValidate = 2131165187;
			
			public const int CancelBtn = 2131165192;
			
			public const int DeleteBtn = 2131165216;
			
			public const int DownloadProgress = 2131165191;
			
			public const int DownloadView = 2131165184;
			
			public const int DownloadingView = 2131165188;
			
			public const int Duration = 2131165199;
			
			public const int ExpiredMovieButton = 2131165212;
			
			public const int ExpiresOn = 2131165200;
			
			public const int FragmentContainerDownloadMovie = 2131165206;
			
			public const int FragmentContainerHelp = 2131165208;
			
			public const int FragmentContainerLibraryExpiredMovie = 2131165214;
			
			public const int FragmentContainerLibraryNewMovie = 2131165213;
			
			public const int FragmentContainerMyLibrary = 2131165207;
			
			public const int HelpWebView = 2131165201;
			
			public const int List = 2131165202;
			
			public const int MainLinearLayout = 2131165205;
			
			public const int MobileNumber = 2131165185;
			
			public const int MovieName = 2131165198;
			
			public const int MoviePoster = 2131165189;
			
			public const int MoviePosterImage = 2131165197;
			
			public const int MovieTitle = 2131165190;
			
			public const int MovieVideoView = 2131165209;
			
			public const int NavigationBar = 2131165210;
			
			public const int NewMovieButton = 2131165211;
			
			public const int NoMovies = 2131165203;
			
			public const int Password = 2131165186;
			
			public const int PercentRemaining = 2131165194;
			
			public const int PlayBtn = 2131165215;
			
			public const int TextLL = 2131165196;
			
			public const int Time = 2131165193;
			
			public const int imageView1 = 2131165204;
			
			public const int cancel_button = 2131165217;
			
			public const int code_text = 2131165218;
			
			public const int delete_button = 2131165219;
			
			public const int download_percent = 2131165220;
			
			public const int download_status = 2131165221;
			
			public const int download_view = 2131165222;
			
			public const int downloading_view = 2131165223;
			
			public const int expiredMovies = 2131165224;
			
			public const int expired_movie_button = 2131165225;
			
			public const int imageView = 2131165226;
			
			public const int imageval = 2131165227;
			
			public const int libraryContainer = 2131165228;
			
			public const int libraryContainerExpired = 2131165229;
			
			public const int list = 2131165230;
			
			public const int mobile_text = 2131165231;
			
			public const int movie_expiry = 2131165232;
			
			public const int movie_time = 2131165233;
			
			public const int movie_titile = 2131165234;
			
			public const int movie_title = 2131165235;
			
			public const int my_progress = 2131165236;
			
			public const int new_movie_button = 2131165237;
			
			public const int noMovies = 2131165238;
			
			public const int no_new_movies = 2131165239;
			
			public const int play_button = 2131165240;
			
			public const int validate_button = 2131165241;
			
			public const int video = 2131165242;
			
			public const int web_view = 2131165243;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			public const int DownloadMovie = 2130903040;
			
			public const int ExpiredLibraryList = 2130903041;
			
			public const int HelpFragmentLayout = 2130903042;
			
			public const int Initialize = 2130903043;
			
			public const int LibraryExpiredMovieFragementLayout = 2130903044;
			
			public const int LibraryNewMovieFragementLayout = 2130903045;
			
			public const int MainTab = 2130903046;
			
			public const int MoviePlayerActivityLayout = 2130903047;
			
			public const int MyLibraryFragementLayout = 2130903048;
			
			public const int NewLibraryList = 2130903049;
			
			public const int RegisterDevice = 2130903050;
			
			public const int DownloadMovieView = 2130903051;
			
			public const int ExpiredMovieListItem = 2130903052;
			
			public const int HelpView = 2130903053;
			
			public const int InitializingView = 2130903054;
			
			public const int LibraryExpiredMovieView = 2130903055;
			
			public const int LibraryView = 2130903056;
			
			public const int MoviePlayerPage = 2130903057;
			
			public const int NewMovieListItem = 2130903058;
			
			public const int YourNewMoviesList = 2130903059;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class String
		{
			
			public const int ApplicationName = 2131034112;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public partial class Style
		{
			
			public const int Theme_Splash = 2131099648;
			
			public const int Theme_Transparent = 2131099649;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
