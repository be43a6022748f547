using System.Xml.Linq;

internal static class XmlNames2
{
	public static readonly XNamespace XmlNamespace;

	public static readonly XName Name001;

	public static readonly XName Name002;

	public static readonly XName Name003;

	public static readonly XName Name004;

	public static readonly XName Name005;

	public static readonly XName Name006;

	public static readonly XName Name007;

	public static readonly XName Name008;

	public static readonly XName Name009;

	public static readonly XName Name010;

	public static readonly XName Name011;

	public static readonly XName Name012;

	public static readonly XName Name013;

	public static readonly XName Name014;

	public static readonly XName Name015;

	public static readonly XName Name016;

	public static readonly XName Name017;

	public static readonly XName Name018;

	public static readonly XName Name019;

	public static readonly XName Name020;

	public static readonly XName Name021;

	public static readonly XName Name022;

	public static readonly XName Name023;

	public static readonly XName Name024;

	public static readonly XName Name025;

	public static readonly XName Name026;

	public static readonly XName Name027;

	public static readonly XName Name028;

	public static readonly XName Name029;

	public static readonly XName Name030;

	public static readonly XName Name031;

	public static readonly XName Name032;

	public static readonly XName Name033;

	public static readonly XName Name034;

	public static readonly XName Name035;

	public static readonly XName Name036;

	public static readonly XName Name037;

	public static readonly XName Name038;

	public static readonly XName Name039;

	public static readonly XName Name040;

	public static readonly XName Name041;

	public static readonly XName Name042;

	public static readonly XName Name043;

	public static readonly XName Name044;

	public static readonly XName Name045;

	public static readonly XName Name046;

	public static readonly XName Name047;

	public static readonly XName Name048;

	public static readonly XName Name049;

	public static readonly XName Name050;

	public static readonly XName Name051;

	public static readonly XName Name052;

	public static readonly XName Name053;

	public static readonly XName Name054;

	public static readonly XName Name055;

	public static readonly XName Name056;

	public static readonly XName Name057;

	public static readonly XName Name058;

	public static readonly XName Name059;

	public static readonly XName Name060;

	public static readonly XName Name061;

	public static readonly XName Name062;

	public static readonly XName Name063;

	public static readonly XName Name064;

	public static readonly XName Name065;

	public static readonly XName Name066;

	public static readonly XName Name067;

	public static readonly XName Name068;

	public static readonly XName Name069;

	public static readonly XName Name070;

	public static readonly XName Name071;

	public static readonly XName Name072;

	public static readonly XName Name073;

	public static readonly XName Name074;

	public static readonly XName Name075;

	public static readonly XName Name076;

	public static readonly XName Name077;

	public static readonly XName Name078;

	public static readonly XName Name079;

	public static readonly XName Name080;

	public static readonly XName Name081;

	public static readonly XName Name082;

	public static readonly XName Name083;

	public static readonly XName Name084;

	public static readonly XName Name085;

	public static readonly XName Name086;

	public static readonly XName Name087;

	public static readonly XName Name088;

	public static readonly XName Name089;

	public static readonly XName Name090;

	public static readonly XName Name091;

	public static readonly XName Name092;

	public static readonly XName Name093;

	public static readonly XName Name094;

	public static readonly XName Name095;

	public static readonly XName Name096;

	public static readonly XName Name097;

	public static readonly XName Name098;

	public static readonly XName Name099;

	public static readonly XName Name100;

	public static readonly XName Name101;

	public static readonly XName Name102;

	public static readonly XName Name103;

	public static readonly XName Name104;

	public static readonly XName Name105;

	public static readonly XName Name106;

	public static readonly XName Name107;

	public static readonly XName Name108;

	public static readonly XName Name109;

	public static readonly XName Name110;

	public static readonly XName Name111;

	public static readonly XName Name112;

	public static readonly XName Name113;

	public static readonly XName Name114;

	public static readonly XName Name115;

	public static readonly XName Name116;

	public static readonly XName Name117;

	public static readonly XName Name118;

	public static readonly XName Name119;

	public static readonly XName Name120;

	public static readonly XName Name121;

	public static readonly XName Name122;

	public static readonly XName Name123;

	public static readonly XName Name124;

	public static readonly XName Name125;

	public static readonly XName Name126;

	public static readonly XName Name127;

	public static readonly XName Name128;

	public static readonly XName Name129;

	public static readonly XName Name130;

	public static readonly XName Name131;

	public static readonly XName Name132;

	public static readonly XName Name133;

	public static readonly XName Name134;

	public static readonly XName Name135;

	public static readonly XName Name136;

	public static readonly XName Name137;

	public static readonly XName Name138;

	public static readonly XName Name139;

	public static readonly XName Name140;

	public static readonly XName Name141;

	public static readonly XName Name142;

	public static readonly XName Name143;

	public static readonly XName Name144;

	public static readonly XName Name145;

	public static readonly XName Name146;

	public static readonly XName Name147;

	public static readonly XName Name148;

	public static readonly XName Name149;

	public static readonly XName Name150;

	public static readonly XName Name151;

	public static readonly XName Name152;

	public static readonly XName Name153;

	public static readonly XName Name154;

	public static readonly XName Name155;

	public static readonly XName Name156;

	public static readonly XName Name157;

	public static readonly XName Name158;

	public static readonly XName Name159;

	public static readonly XName Name160;

	public static readonly XName Name161;

	public static readonly XName Name162;

	public static readonly XName Name163;

	public static readonly XName Name164;

	public static readonly XName Name165;

	public static readonly XName Name166;

	public static readonly XName Name167;

	public static readonly XName Name168;

	public static readonly XName Name169;

	public static readonly XName Name170;

	public static readonly XName Name171;

	public static readonly XName Name172;

	public static readonly XName Name173;

	public static readonly XName Name174;

	public static readonly XName Name175;

	public static readonly XName Name176;

	public static readonly XName Name177;

	public static readonly XName Name178;

	public static readonly XName Name179;

	public static readonly XName Name180;

	public static readonly XName Name181;

	public static readonly XName Name182;

	public static readonly XName Name183;

	public static readonly XName Name184;

	public static readonly XName Name185;

	public static readonly XName Name186;

	public static readonly XName Name187;

	public static readonly XName Name188;

	public static readonly XName Name189;

	public static readonly XName Name190;

	public static readonly XName Name191;

	public static readonly XName Name192;

	public static readonly XName Name193;

	public static readonly XName Name194;

	public static readonly XName Name195;

	public static readonly XName Name196;

	public static readonly XName Name197;

	public static readonly XName Name198;

	public static readonly XName Name199;

	public static readonly XName Name200;

	public static readonly XName Name201;

	public static readonly XName Name202;

	public static readonly XName Name203;

	public static readonly XName Name204;

	public static readonly XName Name205;

	public static readonly XName Name206;

	public static readonly XName Name207;

	public static readonly XName Name208;

	public static readonly XName Name209;

	public static readonly XName Name210;

	public static readonly XName Name211;

	public static readonly XName Name212;

	public static readonly XName Name213;

	public static readonly XName Name214;

	public static readonly XName Name215;

	public static readonly XName Name216;

	public static readonly XName Name217;

	public static readonly XName Name218;

	public static readonly XName Name219;

	public static readonly XName Name220;

	public static readonly XName Name221;

	public static readonly XName Name222;

	public static readonly XName Name223;

	public static readonly XName Name224;

	public static readonly XName Name225;

	public static readonly XName Name226;

	public static readonly XName Name227;

	public static readonly XName Name228;

	public static readonly XName Name229;

	public static readonly XName Name230;

	public static readonly XName Name231;

	public static readonly XName Name232;

	public static readonly XName Name233;

	public static readonly XName Name234;

	public static readonly XName Name235;

	public static readonly XName Name236;

	public static readonly XName Name237;

	public static readonly XName Name238;

	public static readonly XName Name239;

	public static readonly XName Name240;

	public static readonly XName Name241;

	public static readonly XName Name242;

	public static readonly XName Name243;

	public static readonly XName Name244;

	public static readonly XName Name245;

	public static readonly XName Name246;

	public static readonly XName Name247;

	public static readonly XName Name248;

	public static readonly XName Name249;

	public static readonly XName Name250;

	public static readonly XName Name251;

	public static readonly XName Name252;

	public static readonly XName Name253;

	public static readonly XName Name254;

	public static readonly XName Name255;

	public static readonly XName Name256;

	public static readonly XName Name257;

	public static readonly XName Name258;

	public static readonly XName Name259;

	public static readonly XName Name260;

	public static readonly XName Name261;

	public static readonly XName Name262;

	public static readonly XName Name263;

	public static readonly XName Name264;

	public static readonly XName Name265;

	public static readonly XName Name266;

	public static readonly XName Name267;

	public static readonly XName Name268;

	public static readonly XName Name269;

	public static readonly XName Name270;

	public static readonly XName Name271;

	public static readonly XName Name272;

	public static readonly XName Name273;

	public static readonly XName Name274;

	public static readonly XName Name275;

	public static readonly XName Name276;

	public static readonly XName Name277;

	public static readonly XName Name278;

	public static readonly XName Name279;

	public static readonly XName Name280;

	public static readonly XName Name281;

	public static readonly XName Name282;

	public static readonly XName Name283;

	public static readonly XName Name284;

	public static readonly XName Name285;

	public static readonly XName Name286;

	public static readonly XName Name287;

	public static readonly XName Name288;

	public static readonly XName Name289;

	public static readonly XName Name290;

	public static readonly XName Name291;

	public static readonly XName Name292;

	public static readonly XName Name293;

	public static readonly XName Name294;

	public static readonly XName Name295;

	public static readonly XName Name296;

	public static readonly XName Name297;

	public static readonly XName Name298;

	public static readonly XName Name299;

	public static readonly XName Name300;

	public static readonly XName Name301;

	public static readonly XName Name302;

	public static readonly XName Name303;

	public static readonly XName Name304;

	public static readonly XName Name305;

	public static readonly XName Name306;

	public static readonly XName Name307;

	public static readonly XName Name308;

	public static readonly XName Name309;

	public static readonly XName Name310;

	public static readonly XName Name311;

	public static readonly XName Name312;

	public static readonly XName Name313;

	public static readonly XName Name314;

	public static readonly XName Name315;

	public static readonly XName Name316;

	public static readonly XName Name317;

	public static readonly XName Name318;

	public static readonly XName Name319;

	public static readonly XName Name320;

	public static readonly XName Name321;

	public static readonly XName Name322;

	public static readonly XName Name323;

	public static readonly XName Name324;

	public static readonly XName Name325;

	public static readonly XName Name326;

	public static readonly XName Name327;

	public static readonly XName Name328;

	public static readonly XName Name329;

	public static readonly XName Name330;

	public static readonly XName Name331;

	public static readonly XName Name332;

	public static readonly XName Name333;

	public static readonly XName Name334;

	public static readonly XName Name335;

	public static readonly XName Name336;

	public static readonly XName Name337;

	public static readonly XName Name338;

	public static readonly XName Name339;

	public static readonly XName Name340;

	public static readonly XName Name341;

	public static readonly XName Name342;

	public static readonly XName Name343;

	public static readonly XName Name344;

	public static readonly XName Name345;

	public static readonly XName Name346;

	public static readonly XName Name347;

	public static readonly XName Name348;

	public static readonly XName Name349;

	public static readonly XName Name350;

	public static readonly XName Name351;

	public static readonly XName Name352;

	public static readonly XName Name353;

	public static readonly XName Name354;

	public static readonly XName Name355;

	public static readonly XName Name356;

	public static readonly XName Name357;

	public static readonly XName Name358;

	public static readonly XName Name359;

	public static readonly XName Name360;

	public static readonly XName Name361;

	public static readonly XName Name362;

	public static readonly XName Name363;

	public static readonly XName Name364;

	public static readonly XName Name365;

	public static readonly XName Name366;

	public static readonly XName Name367;

	public static readonly XName Name368;

	public static readonly XName Name369;

	public static readonly XName Name370;

	public static readonly XName Name371;

	public static readonly XName Name372;

	public static readonly XName Name373;

	public static readonly XName Name374;

	public static readonly XName Name375;

	public static readonly XName Name376;

	public static readonly XName Name377;

	public static readonly XName Name378;

	public static readonly XName Name379;

	public static readonly XName Name380;

	public static readonly XName Name381;

	public static readonly XName Name382;

	public static readonly XName Name383;

	public static readonly XName Name384;

	public static readonly XName Name385;

	public static readonly XName Name386;

	public static readonly XName Name387;

	public static readonly XName Name388;

	public static readonly XName Name389;

	public static readonly XName Name390;

	public static readonly XName Name391;

	public static readonly XName Name392;

	public static readonly XName Name393;

	public static readonly XName Name394;

	public static readonly XName Name395;

	public static readonly XName Name396;

	public static readonly XName Name397;

	public static readonly XName Name398;

	public static readonly XName Name399;

	public static readonly XName Name400;

	public static readonly XName Name401;

	public static readonly XName Name402;

	public static readonly XName Name403;

	public static readonly XName Name404;

	public static readonly XName Name405;

	public static readonly XName Name406;

	public static readonly XName Name407;

	public static readonly XName Name408;

	public static readonly XName Name409;

	public static readonly XName Name410;

	public static readonly XName Name411;

	public static readonly XName Name412;

	public static readonly XName Name413;

	public static readonly XName Name414;

	public static readonly XName Name415;

	public static readonly XName Name416;

	public static readonly XName Name417;

	public static readonly XName Name418;

	public static readonly XName Name419;

	public static readonly XName Name420;

	public static readonly XName Name421;

	public static readonly XName Name422;

	public static readonly XName Name423;

	public static readonly XName Name424;

	public static readonly XName Name425;

	public static readonly XName Name426;

	public static readonly XName Name427;

	public static readonly XName Name428;

	public static readonly XName Name429;

	public static readonly XName Name430;

	public static readonly XName Name431;

	public static readonly XName Name432;

	public static readonly XName Name433;

	public static readonly XName Name434;

	public static readonly XName Name435;

	public static readonly XName Name436;

	public static readonly XName Name437;

	public static readonly XName Name438;

	public static readonly XName Name439;

	public static readonly XName Name440;

	public static readonly XName Name441;

	public static readonly XName Name442;

	public static readonly XName Name443;

	public static readonly XName Name444;

	public static readonly XName Name445;

	public static readonly XName Name446;

	public static readonly XName Name447;

	public static readonly XName Name448;

	public static readonly XName Name449;

	public static readonly XName Name450;

	public static readonly XName Name451;

	public static readonly XName Name452;

	public static readonly XName Name453;

	public static readonly XName Name454;

	public static readonly XName Name455;

	public static readonly XName Name456;

	public static readonly XName Name457;

	public static readonly XName Name458;

	public static readonly XName Name459;

	public static readonly XName Name460;

	public static readonly XName Name461;

	public static readonly XName Name462;

	public static readonly XName Name463;

	public static readonly XName Name464;

	public static readonly XName Name465;

	public static readonly XName Name466;

	public static readonly XName Name467;

	public static readonly XName Name468;

	public static readonly XName Name469;

	public static readonly XName Name470;

	public static readonly XName Name471;

	public static readonly XName Name472;

	public static readonly XName Name473;

	public static readonly XName Name474;

	public static readonly XName Name475;

	public static readonly XName Name476;

	public static readonly XName Name477;

	public static readonly XName Name478;

	public static readonly XName Name479;

	public static readonly XName Name480;

	public static readonly XName Name481;

	public static readonly XName Name482;

	public static readonly XName Name483;

	public static readonly XName Name484;

	public static readonly XName Name485;

	public static readonly XName Name486;

	public static readonly XName Name487;

	public static readonly XName Name488;

	public static readonly XName Name489;

	public static readonly XName Name490;

	public static readonly XName Name491;

	public static readonly XName Name492;

	public static readonly XName Name493;

	public static readonly XName Name494;

	public static readonly XName Name495;

	public static readonly XName Name496;

	public static readonly XName Name497;

	public static readonly XName Name498;

	public static readonly XName Name499;

	public static readonly XName Name500;

	public static readonly XName Name501;

	public static readonly XName Name502;

	public static readonly XName Name503;

	public static readonly XName Name504;

	public static readonly XName Name505;

	public static readonly XName Name506;

	public static readonly XName Name507;

	public static readonly XName Name508;

	public static readonly XName Name509;

	public static readonly XName Name510;

	public static readonly XName Name511;

	public static readonly XName Name512;

	public static readonly XName Name513;

	public static readonly XName Name514;

	public static readonly XName Name515;

	public static readonly XName Name516;

	public static readonly XName Name517;

	public static readonly XName Name518;

	public static readonly XName Name519;

	public static readonly XName Name520;

	public static readonly XName Name521;

	public static readonly XName Name522;

	public static readonly XName Name523;

	public static readonly XName Name524;

	public static readonly XName Name525;

	public static readonly XName Name526;

	public static readonly XName Name527;

	public static readonly XName Name528;

	public static readonly XName Name529;

	public static readonly XName Name530;

	public static readonly XName Name531;

	public static readonly XName Name532;

	public static readonly XName Name533;

	public static readonly XName Name534;

	public static readonly XName Name535;

	public static readonly XName Name536;

	public static readonly XName Name537;

	public static readonly XName Name538;

	public static readonly XName Name539;

	public static readonly XName Name540;

	public static readonly XName Name541;

	public static readonly XName Name542;

	public static readonly XName Name543;

	public static readonly XName Name544;

	public static readonly XName Name545;

	public static readonly XName Name546;

	public static readonly XName Name547;

	public static readonly XName Name548;

	public static readonly XName Name549;

	public static readonly XName Name550;

	public static readonly XName Name551;

	public static readonly XName Name552;

	public static readonly XName Name553;

	public static readonly XName Name554;

	public static readonly XName Name555;

	public static readonly XName Name556;

	public static readonly XName Name557;

	public static readonly XName Name558;

	public static readonly XName Name559;

	public static readonly XName Name560;

	public static readonly XName Name561;

	public static readonly XName Name562;

	public static readonly XName Name563;

	public static readonly XName Name564;

	public static readonly XName Name565;

	public static readonly XName Name566;

	public static readonly XName Name567;

	public static readonly XName Name568;

	public static readonly XName Name569;

	public static readonly XName Name570;

	public static readonly XName Name571;

	public static readonly XName Name572;

	public static readonly XName Name573;

	public static readonly XName Name574;

	public static readonly XName Name575;

	public static readonly XName Name576;

	public static readonly XName Name577;

	public static readonly XName Name578;

	public static readonly XName Name579;

	public static readonly XName Name580;

	public static readonly XName Name581;

	public static readonly XName Name582;

	public static readonly XName Name583;

	public static readonly XName Name584;

	public static readonly XName Name585;

	public static readonly XName Name586;

	public static readonly XName Name587;

	public static readonly XName Name588;

	public static readonly XName Name589;

	public static readonly XName Name590;

	public static readonly XName Name591;

	public static readonly XName Name592;

	public static readonly XName Name593;

	public static readonly XName Name594;

	public static readonly XName Name595;

	public static readonly XName Name596;

	public static readonly XName Name597;

	public static readonly XName Name598;

	public static readonly XName Name599;

	public static readonly XName Name600;

	public static readonly XName Name601;

	public static readonly XName Name602;

	public static readonly XName Name603;

	public static readonly XName Name604;

	public static readonly XName Name605;

	public static readonly XName Name606;

	public static readonly XName Name607;

	public static readonly XName Name608;

	public static readonly XName Name609;

	public static readonly XName Name610;

	public static readonly XName Name611;

	public static readonly XName Name612;

	public static readonly XName Name613;

	public static readonly XName Name614;

	public static readonly XName Name615;

	public static readonly XName Name616;

	public static readonly XName Name617;

	public static readonly XName Name618;

	public static readonly XName Name619;

	public static readonly XName Name620;

	public static readonly XName Name621;

	public static readonly XName Name622;

	public static readonly XName Name623;

	public static readonly XName Name624;

	public static readonly XName Name625;

	public static readonly XName Name626;

	public static readonly XName Name627;

	public static readonly XName Name628;

	public static readonly XName Name629;

	public static readonly XName Name630;

	public static readonly XName Name631;

	public static readonly XName Name632;

	public static readonly XName Name633;

	public static readonly XName Name634;

	public static readonly XName Name635;

	public static readonly XName Name636;

	public static readonly XName Name637;

	public static readonly XName Name638;

	public static readonly XName Name639;

	public static readonly XName Name640;

	public static readonly XName Name641;

	public static readonly XName Name642;

	public static readonly XName Name643;

	public static readonly XName Name644;

	public static readonly XName Name645;

	public static readonly XName Name646;

	public static readonly XName Name647;

	public static readonly XName Name648;

	public static readonly XName Name649;

	public static readonly XName Name650;

	public static readonly XName Name651;

	public static readonly XName Name652;

	public static readonly XName Name653;

	public static readonly XName Name654;

	public static readonly XName Name655;

	public static readonly XName Name656;

	public static readonly XName Name657;

	public static readonly XName Name658;

	public static readonly XName Name659;

	public static readonly XName Name660;

	public static readonly XName Name661;

	public static readonly XName Name662;

	public static readonly XName Name663;

	public static readonly XName Name664;

	public static readonly XName Name665;

	public static readonly XName Name666;

	public static readonly XName Name667;

	public static readonly XName Name668;

	public static readonly XName Name669;

	public static readonly XName Name670;

	public static readonly XName Name671;

	public static readonly XName Name672;

	public static readonly XName Name673;

	public static readonly XName Name674;

	public static readonly XName Name675;

	public static readonly XName Name676;

	public static readonly XName Name677;

	public static readonly XName Name678;

	public static readonly XName Name679;

	public static readonly XName Name680;

	public static readonly XName Name681;

	public static readonly XName Name682;

	public static readonly XName Name683;

	public static readonly XName Name684;

	public static readonly XName Name685;

	public static readonly XName Name686;

	public static readonly XName Name687;

	public static readonly XName Name688;

	public static readonly XName Name689;

	public static readonly XName Name690;

	public static readonly XName Name691;

	public static readonly XName Name692;

	public static readonly XName Name693;

	public static readonly XName Name694;

	public static readonly XName Name695;

	public static readonly XName Name696;

	public static readonly XName Name697;

	public static readonly XName Name698;

	public static readonly XName Name699;

	public static readonly XName Name700;

	public static readonly XName Name701;

	public static readonly XName Name702;

	public static readonly XName Name703;

	public static readonly XName Name704;

	public static readonly XName Name705;

	public static readonly XName Name706;

	public static readonly XName Name707;

	public static readonly XName Name708;

	public static readonly XName Name709;

	public static readonly XName Name710;

	public static readonly XName Name711;

	public static readonly XName Name712;

	public static readonly XName Name713;

	public static readonly XName Name714;

	public static readonly XName Name715;

	public static readonly XName Name716;

	public static readonly XName Name717;

	public static readonly XName Name718;

	public static readonly XName Name719;

	public static readonly XName Name720;

	public static readonly XName Name721;

	public static readonly XName Name722;

	public static readonly XName Name723;

	public static readonly XName Name724;

	public static readonly XName Name725;

	public static readonly XName Name726;

	public static readonly XName Name727;

	public static readonly XName Name728;

	public static readonly XName Name729;

	public static readonly XName Name730;

	public static readonly XName Name731;

	public static readonly XName Name732;

	public static readonly XName Name733;

	public static readonly XName Name734;

	public static readonly XName Name735;

	public static readonly XName Name736;

	public static readonly XName Name737;

	public static readonly XName Name738;

	public static readonly XName Name739;

	public static readonly XName Name740;

	public static readonly XName Name741;

	public static readonly XName Name742;

	public static readonly XName Name743;

	public static readonly XName Name744;

	public static readonly XName Name745;

	public static readonly XName Name746;

	public static readonly XName Name747;

	public static readonly XName Name748;

	public static readonly XName Name749;

	public static readonly XName Name750;

	public static readonly XName Name751;

	public static readonly XName Name752;

	public static readonly XName Name753;

	public static readonly XName Name754;

	public static readonly XName Name755;

	public static readonly XName Name756;

	public static readonly XName Name757;

	public static readonly XName Name758;

	public static readonly XName Name759;

	public static readonly XName Name760;

	public static readonly XName Name761;

	public static readonly XName Name762;

	public static readonly XName Name763;

	public static readonly XName Name764;

	public static readonly XName Name765;

	public static readonly XName Name766;

	public static readonly XName Name767;

	public static readonly XName Name768;

	public static readonly XName Name769;

	public static readonly XName Name770;

	public static readonly XName Name771;

	public static readonly XName Name772;

	public static readonly XName Name773;

	public static readonly XName Name774;

	public static readonly XName Name775;

	public static readonly XName Name776;

	public static readonly XName Name777;

	public static readonly XName Name778;

	public static readonly XName Name779;

	public static readonly XName Name780;

	public static readonly XName Name781;

	public static readonly XName Name782;

	public static readonly XName Name783;

	public static readonly XName Name784;

	public static readonly XName Name785;

	public static readonly XName Name786;

	public static readonly XName Name787;

	public static readonly XName Name788;

	public static readonly XName Name789;

	public static readonly XName Name790;

	public static readonly XName Name791;

	public static readonly XName Name792;

	public static readonly XName Name793;

	public static readonly XName Name794;

	public static readonly XName Name795;

	public static readonly XName Name796;

	public static readonly XName Name797;

	public static readonly XName Name798;

	public static readonly XName Name799;

	public static readonly XName Name800;

	public static readonly XName Name801;

	public static readonly XName[] ElementNameGroup;

	public static readonly XName[] AttributeNameGroup;

	static XmlNames2()
	{
		XmlNamespace = ResourceStrings.hwa(1626293547);
		Name001 = XmlNamespace + ResourceStrings.hwa(1626293736);
		Name002 = XmlNamespace + ResourceStrings.hwa(1626293750);
		Name003 = XmlNamespace + ResourceStrings.hwa(1626276558);
		Name004 = XmlNamespace + ResourceStrings.hwa(1626276544);
		Name005 = XmlNamespace + ResourceStrings.hwa(1626276562);
		Name006 = XmlNamespace + ResourceStrings.hwa(1626276516);
		Name007 = XmlNamespace + ResourceStrings.hwa(1626276534);
		Name008 = XmlNamespace + ResourceStrings.hwa(1626276488);
		Name009 = XmlNamespace + ResourceStrings.hwa(1626293717);
		Name010 = XmlNamespace + ResourceStrings.hwa(1626293666);
		Name011 = XmlNamespace + ResourceStrings.hwa(1626293641);
		Name012 = XmlNamespace + ResourceStrings.hwa(1626293658);
		Name013 = XmlNamespace + ResourceStrings.hwa(1626293859);
		Name014 = XmlNamespace + ResourceStrings.hwa(1626293829);
		Name015 = XmlNamespace + ResourceStrings.hwa(1626293840);
		Name016 = XmlNamespace + ResourceStrings.hwa(1626293796);
		Name017 = XmlNamespace + ResourceStrings.hwa(1626293773);
		Name018 = XmlNamespace + ResourceStrings.hwa(1626293788);
		Name019 = XmlNamespace + ResourceStrings.hwa(1626293997);
		Name020 = XmlNamespace + ResourceStrings.hwa(1626294008);
		Name021 = XmlNamespace + ResourceStrings.hwa(1626293964);
		Name022 = XmlNamespace + ResourceStrings.hwa(1626293982);
		Name023 = XmlNamespace + ResourceStrings.hwa(1626293923);
		Name024 = XmlNamespace + ResourceStrings.hwa(1626293939);
		Name025 = XmlNamespace + ResourceStrings.hwa(1626293913);
		Name026 = XmlNamespace + ResourceStrings.hwa(1626294122);
		Name027 = XmlNamespace + ResourceStrings.hwa(1626294087);
		Name028 = XmlNamespace + ResourceStrings.hwa(1626294104);
		Name029 = XmlNamespace + ResourceStrings.hwa(1626294055);
		Name030 = XmlNamespace + ResourceStrings.hwa(1626294073);
		Name031 = XmlNamespace + ResourceStrings.hwa(1626294041);
		Name032 = XmlNamespace + ResourceStrings.hwa(1626276654);
		Name033 = XmlNamespace + ResourceStrings.hwa(1626294265);
		Name034 = XmlNamespace + ResourceStrings.hwa(1626294216);
		Name035 = XmlNamespace + ResourceStrings.hwa(1626294228);
		Name036 = XmlNamespace + ResourceStrings.hwa(1626294203);
		Name037 = XmlNamespace + ResourceStrings.hwa(1626294157);
		Name038 = XmlNamespace + ResourceStrings.hwa(1626294145);
		Name039 = XmlNamespace + ResourceStrings.hwa(1626294160);
		Name040 = XmlNamespace + ResourceStrings.hwa(1626292347);
		Name041 = XmlNamespace + ResourceStrings.hwa(1626292292);
		Name042 = XmlNamespace + ResourceStrings.hwa(1626292313);
		Name043 = XmlNamespace + ResourceStrings.hwa(1626292268);
		Name044 = XmlNamespace + ResourceStrings.hwa(1626292233);
		Name045 = XmlNamespace + ResourceStrings.hwa(1626292240);
		Name046 = XmlNamespace + ResourceStrings.hwa(1626292474);
		Name047 = XmlNamespace + ResourceStrings.hwa(1626292423);
		Name048 = XmlNamespace + ResourceStrings.hwa(1626292437);
		Name049 = XmlNamespace + ResourceStrings.hwa(1626292387);
		Name050 = XmlNamespace + ResourceStrings.hwa(1626224965);
		Name051 = XmlNamespace + ResourceStrings.hwa(1626293468);
		Name052 = XmlNamespace + ResourceStrings.hwa(1626292361);
		Name053 = XmlNamespace + ResourceStrings.hwa(1626303305);
		Name054 = XmlNamespace + ResourceStrings.hwa(1626292578);
		Name055 = XmlNamespace + ResourceStrings.hwa(1626292596);
		Name056 = XmlNamespace + ResourceStrings.hwa(1626292544);
		Name057 = XmlNamespace + ResourceStrings.hwa(1626292566);
		Name058 = XmlNamespace + ResourceStrings.hwa(1626292521);
		Name059 = XmlNamespace + ResourceStrings.hwa(1626292529);
		Name060 = XmlNamespace + ResourceStrings.hwa(1626292511);
		Name061 = XmlNamespace + ResourceStrings.hwa(1626292496);
		Name062 = XmlNamespace + ResourceStrings.hwa(1626292704);
		Name063 = XmlNamespace + ResourceStrings.hwa(1626292722);
		Name064 = XmlNamespace + ResourceStrings.hwa(1626292680);
		Name065 = XmlNamespace + ResourceStrings.hwa(1626292702);
		Name066 = XmlNamespace + ResourceStrings.hwa(1626292651);
		Name067 = XmlNamespace + ResourceStrings.hwa(1626292640);
		Name068 = XmlNamespace + ResourceStrings.hwa(1626292623);
		Name069 = XmlNamespace + ResourceStrings.hwa(1626246968);
		Name070 = XmlNamespace + ResourceStrings.hwa(1626292638);
		Name071 = XmlNamespace + ResourceStrings.hwa(1626292624);
		Name072 = XmlNamespace + ResourceStrings.hwa(1626292857);
		Name073 = XmlNamespace + ResourceStrings.hwa(1626292828);
		Name074 = XmlNamespace + ResourceStrings.hwa(1626292770);
		Name075 = XmlNamespace + ResourceStrings.hwa(1626292784);
		Name076 = XmlNamespace + ResourceStrings.hwa(1626292764);
		Name077 = XmlNamespace + ResourceStrings.hwa(1626292987);
		Name078 = XmlNamespace + ResourceStrings.hwa(1626246078);
		Name079 = XmlNamespace + ResourceStrings.hwa(1626292954);
		Name080 = XmlNamespace + ResourceStrings.hwa(1626233890);
		Name081 = XmlNamespace + ResourceStrings.hwa(1626292901);
		Name082 = XmlNamespace + ResourceStrings.hwa(1626292878);
		Name083 = XmlNamespace + ResourceStrings.hwa(1626292893);
		Name084 = XmlNamespace + ResourceStrings.hwa(1626293102);
		Name085 = XmlNamespace + ResourceStrings.hwa(1626293118);
		Name086 = XmlNamespace + ResourceStrings.hwa(1626293107);
		Name087 = XmlNamespace + ResourceStrings.hwa(1626293060);
		Name088 = XmlNamespace + ResourceStrings.hwa(1626293078);
		Name089 = XmlNamespace + ResourceStrings.hwa(1626293032);
		Name090 = XmlNamespace + ResourceStrings.hwa(1626293048);
		Name091 = XmlNamespace + ResourceStrings.hwa(1626293002);
		Name092 = XmlNamespace + ResourceStrings.hwa(1626269734);
		Name093 = XmlNamespace + ResourceStrings.hwa(1626293018);
		Name094 = XmlNamespace + ResourceStrings.hwa(1626232954);
		Name095 = XmlNamespace + ResourceStrings.hwa(1626293244);
		Name096 = XmlNamespace + ResourceStrings.hwa(1626293196);
		Name097 = XmlNamespace + ResourceStrings.hwa(1626293213);
		Name098 = XmlNamespace + ResourceStrings.hwa(1626293167);
		Name099 = XmlNamespace + ResourceStrings.hwa(1626293181);
		Name100 = XmlNamespace + ResourceStrings.hwa(1626293132);
		Name101 = XmlNamespace + ResourceStrings.hwa(1626293149);
		Name102 = XmlNamespace + ResourceStrings.hwa(1626293137);
		Name103 = XmlNamespace + ResourceStrings.hwa(1626324089);
		Name104 = XmlNamespace + ResourceStrings.hwa(1626324034);
		Name105 = XmlNamespace + ResourceStrings.hwa(1626324051);
		Name106 = XmlNamespace + ResourceStrings.hwa(1626230127);
		Name107 = XmlNamespace + ResourceStrings.hwa(1626324008);
		Name108 = XmlNamespace + ResourceStrings.hwa(1626324025);
		Name109 = XmlNamespace + ResourceStrings.hwa(1626323978);
		Name110 = XmlNamespace + ResourceStrings.hwa(1626235436);
		Name111 = XmlNamespace + ResourceStrings.hwa(1626323996);
		Name112 = XmlNamespace + ResourceStrings.hwa(1626294512);
		Name113 = XmlNamespace + ResourceStrings.hwa(1626323985);
		Name114 = XmlNamespace + ResourceStrings.hwa(1626324195);
		Name115 = XmlNamespace + ResourceStrings.hwa(1626324173);
		Name116 = XmlNamespace + ResourceStrings.hwa(1626324190);
		Name117 = XmlNamespace + ResourceStrings.hwa(1626324176);
		Name118 = XmlNamespace + ResourceStrings.hwa(1626324154);
		Name119 = XmlNamespace + ResourceStrings.hwa(1626324098);
		Name120 = XmlNamespace + ResourceStrings.hwa(1626324331);
		Name121 = XmlNamespace + ResourceStrings.hwa(1626324348);
		Name122 = XmlNamespace + ResourceStrings.hwa(1626324303);
		Name123 = XmlNamespace + ResourceStrings.hwa(1626324315);
		Name124 = XmlNamespace + ResourceStrings.hwa(1626324263);
		Name125 = XmlNamespace + ResourceStrings.hwa(1626312879);
		Name126 = XmlNamespace + ResourceStrings.hwa(1626324234);
		Name127 = XmlNamespace + ResourceStrings.hwa(1626324242);
		Name128 = XmlNamespace + ResourceStrings.hwa(1626324470);
		Name129 = XmlNamespace + ResourceStrings.hwa(1626324424);
		Name130 = XmlNamespace + ResourceStrings.hwa(1626303416);
		Name131 = XmlNamespace + ResourceStrings.hwa(1626324433);
		Name132 = XmlNamespace + ResourceStrings.hwa(1626324387);
		Name133 = XmlNamespace + ResourceStrings.hwa(1626324410);
		Name134 = XmlNamespace + ResourceStrings.hwa(1626324352);
		Name135 = XmlNamespace + ResourceStrings.hwa(1626324584);
		Name136 = XmlNamespace + ResourceStrings.hwa(1626324559);
		Name137 = XmlNamespace + ResourceStrings.hwa(1626324571);
		Name138 = XmlNamespace + ResourceStrings.hwa(1626324515);
		Name139 = XmlNamespace + ResourceStrings.hwa(1626324488);
		Name140 = XmlNamespace + ResourceStrings.hwa(1626324711);
		Name141 = XmlNamespace + ResourceStrings.hwa(1626307773);
		Name142 = XmlNamespace + ResourceStrings.hwa(1626324722);
		Name143 = XmlNamespace + ResourceStrings.hwa(1626324679);
		Name144 = XmlNamespace + ResourceStrings.hwa(1626324700);
		Name145 = XmlNamespace + ResourceStrings.hwa(1626324654);
		Name146 = XmlNamespace + ResourceStrings.hwa(1626324662);
		Name147 = XmlNamespace + ResourceStrings.hwa(1626324612);
		Name148 = XmlNamespace + ResourceStrings.hwa(1626324628);
		Name149 = XmlNamespace + ResourceStrings.hwa(1626324857);
		Name150 = XmlNamespace + ResourceStrings.hwa(1626324828);
		Name151 = XmlNamespace + ResourceStrings.hwa(1626324769);
		Name152 = XmlNamespace + ResourceStrings.hwa(1626324740);
		Name153 = XmlNamespace + ResourceStrings.hwa(1626324964);
		Name154 = XmlNamespace + ResourceStrings.hwa(1626324930);
		Name155 = XmlNamespace + ResourceStrings.hwa(1626324900);
		Name156 = XmlNamespace + ResourceStrings.hwa(1626324868);
		Name157 = XmlNamespace + ResourceStrings.hwa(1626324882);
		Name158 = XmlNamespace + ResourceStrings.hwa(1626323040);
		Name159 = XmlNamespace + ResourceStrings.hwa(1626323023);
		Name160 = XmlNamespace + ResourceStrings.hwa(1626323008);
		Name161 = XmlNamespace + ResourceStrings.hwa(1626323029);
		Name162 = XmlNamespace + ResourceStrings.hwa(1626322980);
		Name163 = XmlNamespace + ResourceStrings.hwa(1626322998);
		Name164 = XmlNamespace + ResourceStrings.hwa(1626322951);
		Name165 = XmlNamespace + ResourceStrings.hwa(1626322970);
		Name166 = XmlNamespace + ResourceStrings.hwa(1626323174);
		Name167 = XmlNamespace + ResourceStrings.hwa(1626323192);
		Name168 = XmlNamespace + ResourceStrings.hwa(1626323136);
		Name169 = XmlNamespace + ResourceStrings.hwa(1626323115);
		Name170 = XmlNamespace + ResourceStrings.hwa(1626323126);
		Name171 = XmlNamespace + ResourceStrings.hwa(1626323077);
		Name172 = XmlNamespace + ResourceStrings.hwa(1626323089);
		Name173 = XmlNamespace + ResourceStrings.hwa(1626323325);
		Name174 = XmlNamespace + ResourceStrings.hwa(1626323269);
		Name175 = XmlNamespace + ResourceStrings.hwa(1626323291);
		Name176 = XmlNamespace + ResourceStrings.hwa(1626323240);
		Name177 = XmlNamespace + ResourceStrings.hwa(1626323258);
		Name178 = XmlNamespace + ResourceStrings.hwa(1626323208);
		Name179 = XmlNamespace + ResourceStrings.hwa(1626302469);
		Name180 = XmlNamespace + ResourceStrings.hwa(1626299906);
		Name181 = XmlNamespace + ResourceStrings.hwa(1626323222);
		Name182 = XmlNamespace + ResourceStrings.hwa(1626235424);
		Name183 = XmlNamespace + ResourceStrings.hwa(1626323451);
		Name184 = XmlNamespace + ResourceStrings.hwa(1626323422);
		Name185 = XmlNamespace + ResourceStrings.hwa(1626323360);
		Name186 = XmlNamespace + ResourceStrings.hwa(1626323352);
		Name187 = XmlNamespace + ResourceStrings.hwa(1626323558);
		Name188 = XmlNamespace + ResourceStrings.hwa(1626300139);
		Name189 = XmlNamespace + ResourceStrings.hwa(1626323520);
		Name190 = XmlNamespace + ResourceStrings.hwa(1626323542);
		Name191 = XmlNamespace + ResourceStrings.hwa(1626323497);
		Name192 = XmlNamespace + ResourceStrings.hwa(1626323517);
		Name193 = XmlNamespace + ResourceStrings.hwa(1626323506);
		Name194 = XmlNamespace + ResourceStrings.hwa(1626323458);
		Name195 = XmlNamespace + ResourceStrings.hwa(1626323473);
		Name196 = XmlNamespace + ResourceStrings.hwa(1626323711);
		Name197 = XmlNamespace + ResourceStrings.hwa(1626323697);
		Name198 = XmlNamespace + ResourceStrings.hwa(1626323679);
		Name199 = XmlNamespace + ResourceStrings.hwa(1626323665);
		Name200 = XmlNamespace + ResourceStrings.hwa(1626323647);
		Name201 = XmlNamespace + ResourceStrings.hwa(1626323593);
		Name202 = XmlNamespace + ResourceStrings.hwa(1626323604);
		Name203 = XmlNamespace + ResourceStrings.hwa(1626323810);
		Name204 = XmlNamespace + ResourceStrings.hwa(1626323825);
		Name205 = XmlNamespace + ResourceStrings.hwa(1626323777);
		Name206 = XmlNamespace + ResourceStrings.hwa(1626323794);
		Name207 = XmlNamespace + ResourceStrings.hwa(1626323774);
		Name208 = XmlNamespace + ResourceStrings.hwa(1626323727);
		Name209 = XmlNamespace + ResourceStrings.hwa(1626323734);
		Name210 = XmlNamespace + ResourceStrings.hwa(1626323939);
		Name211 = XmlNamespace + ResourceStrings.hwa(1626323958);
		Name212 = XmlNamespace + ResourceStrings.hwa(1626323912);
		Name213 = XmlNamespace + ResourceStrings.hwa(1626323880);
		Name214 = XmlNamespace + ResourceStrings.hwa(1626323844);
		Name215 = XmlNamespace + ResourceStrings.hwa(1626322045);
		Name216 = XmlNamespace + ResourceStrings.hwa(1626322015);
		Name217 = XmlNamespace + ResourceStrings.hwa(1626321952);
		Name218 = XmlNamespace + ResourceStrings.hwa(1626321951);
		Name219 = XmlNamespace + ResourceStrings.hwa(1626322149);
		Name220 = XmlNamespace + ResourceStrings.hwa(1626322120);
		Name221 = XmlNamespace + ResourceStrings.hwa(1626322095);
		Name222 = XmlNamespace + ResourceStrings.hwa(1626322062);
		Name223 = XmlNamespace + ResourceStrings.hwa(1626322287);
		Name224 = XmlNamespace + ResourceStrings.hwa(1626322291);
		Name225 = XmlNamespace + ResourceStrings.hwa(1626322270);
		Name226 = XmlNamespace + ResourceStrings.hwa(1626322210);
		Name227 = XmlNamespace + ResourceStrings.hwa(1626322185);
		Name228 = XmlNamespace + ResourceStrings.hwa(1626322413);
		Name229 = XmlNamespace + ResourceStrings.hwa(1626322383);
		Name230 = XmlNamespace + ResourceStrings.hwa(1626322384);
		Name231 = XmlNamespace + ResourceStrings.hwa(1626322316);
		Name232 = XmlNamespace + ResourceStrings.hwa(1626322321);
		Name233 = XmlNamespace + ResourceStrings.hwa(1626322555);
		Name234 = XmlNamespace + ResourceStrings.hwa(1626322521);
		Name235 = XmlNamespace + ResourceStrings.hwa(1626322482);
		Name236 = XmlNamespace + ResourceStrings.hwa(1626322667);
		Name237 = XmlNamespace + ResourceStrings.hwa(1626322639);
		Name238 = XmlNamespace + ResourceStrings.hwa(1626322597);
		Name239 = XmlNamespace + ResourceStrings.hwa(1626322564);
		Name240 = XmlNamespace + ResourceStrings.hwa(1626322789);
		Name241 = XmlNamespace + ResourceStrings.hwa(1626322762);
		Name242 = XmlNamespace + ResourceStrings.hwa(1626322733);
		Name243 = XmlNamespace + ResourceStrings.hwa(1626322751);
		Name244 = XmlNamespace + ResourceStrings.hwa(1626322717);
		Name245 = XmlNamespace + ResourceStrings.hwa(1626322938);
		Name246 = XmlNamespace + ResourceStrings.hwa(1626322906);
		Name247 = XmlNamespace + ResourceStrings.hwa(1626322873);
		Name248 = XmlNamespace + ResourceStrings.hwa(1626322827);
		Name249 = XmlNamespace + ResourceStrings.hwa(1626322840);
		Name250 = XmlNamespace + ResourceStrings.hwa(1626321002);
		Name251 = XmlNamespace + ResourceStrings.hwa(1626321020);
		Name252 = XmlNamespace + ResourceStrings.hwa(1626320974);
		Name253 = XmlNamespace + ResourceStrings.hwa(1626320985);
		Name254 = XmlNamespace + ResourceStrings.hwa(1626320938);
		Name255 = XmlNamespace + ResourceStrings.hwa(1626320948);
		Name256 = XmlNamespace + ResourceStrings.hwa(1626320896);
		Name257 = XmlNamespace + ResourceStrings.hwa(1626320919);
		Name258 = XmlNamespace + ResourceStrings.hwa(1626321131);
		Name259 = XmlNamespace + ResourceStrings.hwa(1626321120);
		Name260 = XmlNamespace + ResourceStrings.hwa(1626321139);
		Name261 = XmlNamespace + ResourceStrings.hwa(1626321093);
		Name262 = XmlNamespace + ResourceStrings.hwa(1626321116);
		Name263 = XmlNamespace + ResourceStrings.hwa(1626321068);
		Name264 = XmlNamespace + ResourceStrings.hwa(1626321078);
		Name265 = XmlNamespace + ResourceStrings.hwa(1626321028);
		Name266 = XmlNamespace + ResourceStrings.hwa(1626321041);
		Name267 = XmlNamespace + ResourceStrings.hwa(1626321274);
		Name268 = XmlNamespace + ResourceStrings.hwa(1626321217);
		Name269 = XmlNamespace + ResourceStrings.hwa(1626321236);
		Name270 = XmlNamespace + ResourceStrings.hwa(1626321190);
		Name271 = XmlNamespace + ResourceStrings.hwa(1626321207);
		Name272 = XmlNamespace + ResourceStrings.hwa(1626321161);
		Name273 = XmlNamespace + ResourceStrings.hwa(1626321177);
		Name274 = XmlNamespace + ResourceStrings.hwa(1626321384);
		Name275 = XmlNamespace + ResourceStrings.hwa(1626321393);
		Name276 = XmlNamespace + ResourceStrings.hwa(1626321346);
		Name277 = XmlNamespace + ResourceStrings.hwa(1626321360);
		Name278 = XmlNamespace + ResourceStrings.hwa(1626321343);
		Name279 = XmlNamespace + ResourceStrings.hwa(1626321294);
		Name280 = XmlNamespace + ResourceStrings.hwa(1626321311);
		Name281 = XmlNamespace + ResourceStrings.hwa(1626321511);
		Name282 = XmlNamespace + ResourceStrings.hwa(1626321527);
		Name283 = XmlNamespace + ResourceStrings.hwa(1626321482);
		Name284 = XmlNamespace + ResourceStrings.hwa(1626321501);
		Name285 = XmlNamespace + ResourceStrings.hwa(1626321490);
		Name286 = XmlNamespace + ResourceStrings.hwa(1626291439);
		Name287 = XmlNamespace + ResourceStrings.hwa(1626321471);
		Name288 = XmlNamespace + ResourceStrings.hwa(1626184565);
		Name289 = XmlNamespace + ResourceStrings.hwa(1626321459);
		Name290 = XmlNamespace + ResourceStrings.hwa(1626321411);
		Name291 = XmlNamespace + ResourceStrings.hwa(1626125947);
		Name292 = XmlNamespace + ResourceStrings.hwa(1626321646);
		Name293 = XmlNamespace + ResourceStrings.hwa(1626321632);
		Name294 = XmlNamespace + ResourceStrings.hwa(1626321614);
		Name295 = XmlNamespace + ResourceStrings.hwa(1626321600);
		Name296 = XmlNamespace + ResourceStrings.hwa(1626321582);
		Name297 = XmlNamespace + ResourceStrings.hwa(1626321568);
		Name298 = XmlNamespace + ResourceStrings.hwa(1626321586);
		Name299 = XmlNamespace + ResourceStrings.hwa(1626321538);
		Name300 = XmlNamespace + ResourceStrings.hwa(1626321560);
		Name301 = XmlNamespace + ResourceStrings.hwa(1626245481);
		Name302 = XmlNamespace + ResourceStrings.hwa(1626321760);
		Name303 = XmlNamespace + ResourceStrings.hwa(1626321778);
		Name304 = XmlNamespace + ResourceStrings.hwa(1626321734);
		Name305 = XmlNamespace + ResourceStrings.hwa(1626321753);
		Name306 = XmlNamespace + ResourceStrings.hwa(1626321708);
		Name307 = XmlNamespace + ResourceStrings.hwa(1626321718);
		Name308 = XmlNamespace + ResourceStrings.hwa(1626321671);
		Name309 = XmlNamespace + ResourceStrings.hwa(1626321899);
		Name310 = XmlNamespace + ResourceStrings.hwa(1626321914);
		Name311 = XmlNamespace + ResourceStrings.hwa(1626321864);
		Name312 = XmlNamespace + ResourceStrings.hwa(1626321872);
		Name313 = XmlNamespace + ResourceStrings.hwa(1626321824);
		Name314 = XmlNamespace + ResourceStrings.hwa(1626321805);
		Name315 = XmlNamespace + ResourceStrings.hwa(1626321808);
		Name316 = XmlNamespace + ResourceStrings.hwa(1626319971);
		Name317 = XmlNamespace + ResourceStrings.hwa(1626319986);
		Name318 = XmlNamespace + ResourceStrings.hwa(1626319939);
		Name319 = XmlNamespace + ResourceStrings.hwa(1626230083);
		Name320 = XmlNamespace + ResourceStrings.hwa(1626319953);
		Name321 = XmlNamespace + ResourceStrings.hwa(1626319935);
		Name322 = XmlNamespace + ResourceStrings.hwa(1626319921);
		Name323 = XmlNamespace + ResourceStrings.hwa(1626319874);
		Name324 = XmlNamespace + ResourceStrings.hwa(1626320107);
		Name325 = XmlNamespace + ResourceStrings.hwa(1626320097);
		Name326 = XmlNamespace + ResourceStrings.hwa(1626320114);
		Name327 = XmlNamespace + ResourceStrings.hwa(1626320068);
		Name328 = XmlNamespace + ResourceStrings.hwa(1626320045);
		Name329 = XmlNamespace + ResourceStrings.hwa(1626320063);
		Name330 = XmlNamespace + ResourceStrings.hwa(1626320015);
		Name331 = XmlNamespace + ResourceStrings.hwa(1626320030);
		Name332 = XmlNamespace + ResourceStrings.hwa(1626320016);
		Name333 = XmlNamespace + ResourceStrings.hwa(1626212906);
		Name334 = XmlNamespace + ResourceStrings.hwa(1626320225);
		Name335 = XmlNamespace + ResourceStrings.hwa(1626320207);
		Name336 = XmlNamespace + ResourceStrings.hwa(1626320196);
		Name337 = XmlNamespace + ResourceStrings.hwa(1626320215);
		Name338 = XmlNamespace + ResourceStrings.hwa(1626224949);
		Name339 = XmlNamespace + ResourceStrings.hwa(1626320165);
		Name340 = XmlNamespace + ResourceStrings.hwa(1626320183);
		Name341 = XmlNamespace + ResourceStrings.hwa(1626320137);
		Name342 = XmlNamespace + ResourceStrings.hwa(1626320150);
		Name343 = XmlNamespace + ResourceStrings.hwa(1626320362);
		Name344 = XmlNamespace + ResourceStrings.hwa(1626320377);
		Name345 = XmlNamespace + ResourceStrings.hwa(1626320334);
		Name346 = XmlNamespace + ResourceStrings.hwa(1626320324);
		Name347 = XmlNamespace + ResourceStrings.hwa(1626320301);
		Name348 = XmlNamespace + ResourceStrings.hwa(1626320288);
		Name349 = XmlNamespace + ResourceStrings.hwa(1626320266);
		Name350 = XmlNamespace + ResourceStrings.hwa(1626320279);
		Name351 = XmlNamespace + ResourceStrings.hwa(1626244193);
		Name352 = XmlNamespace + ResourceStrings.hwa(1626320488);
		Name353 = XmlNamespace + ResourceStrings.hwa(1626320460);
		Name354 = XmlNamespace + ResourceStrings.hwa(1626320477);
		Name355 = XmlNamespace + ResourceStrings.hwa(1626320420);
		Name356 = XmlNamespace + ResourceStrings.hwa(1626320436);
		Name357 = XmlNamespace + ResourceStrings.hwa(1626320393);
		Name358 = XmlNamespace + ResourceStrings.hwa(1626320411);
		Name359 = XmlNamespace + ResourceStrings.hwa(1626320622);
		Name360 = XmlNamespace + ResourceStrings.hwa(1626320637);
		Name361 = XmlNamespace + ResourceStrings.hwa(1626320627);
		Name362 = XmlNamespace + ResourceStrings.hwa(1626320577);
		Name363 = XmlNamespace + ResourceStrings.hwa(1626320594);
		Name364 = XmlNamespace + ResourceStrings.hwa(1626320550);
		Name365 = XmlNamespace + ResourceStrings.hwa(1626320569);
		Name366 = XmlNamespace + ResourceStrings.hwa(1626320521);
		Name367 = XmlNamespace + ResourceStrings.hwa(1626224909);
		Name368 = XmlNamespace + ResourceStrings.hwa(1626320531);
		Name369 = XmlNamespace + ResourceStrings.hwa(1626230530);
		Name370 = XmlNamespace + ResourceStrings.hwa(1626320745);
		Name371 = XmlNamespace + ResourceStrings.hwa(1626320752);
		Name372 = XmlNamespace + ResourceStrings.hwa(1626320709);
		Name373 = XmlNamespace + ResourceStrings.hwa(1626320727);
		Name374 = XmlNamespace + ResourceStrings.hwa(1626320685);
		Name375 = XmlNamespace + ResourceStrings.hwa(1626320702);
		Name376 = XmlNamespace + ResourceStrings.hwa(1626320649);
		Name377 = XmlNamespace + ResourceStrings.hwa(1626320671);
		Name378 = XmlNamespace + ResourceStrings.hwa(1626320658);
		Name379 = XmlNamespace + ResourceStrings.hwa(1626320868);
		Name380 = XmlNamespace + ResourceStrings.hwa(1626320886);
		Name381 = XmlNamespace + ResourceStrings.hwa(1626320842);
		Name382 = XmlNamespace + ResourceStrings.hwa(1626320858);
		Name383 = XmlNamespace + ResourceStrings.hwa(1626301770);
		Name384 = XmlNamespace + ResourceStrings.hwa(1626320814);
		Name385 = XmlNamespace + ResourceStrings.hwa(1626320830);
		Name386 = XmlNamespace + ResourceStrings.hwa(1626299018);
		Name387 = XmlNamespace + ResourceStrings.hwa(1626320783);
		Name388 = XmlNamespace + ResourceStrings.hwa(1626231511);
		Name389 = XmlNamespace + ResourceStrings.hwa(1626184515);
		Name390 = XmlNamespace + ResourceStrings.hwa(1626320769);
		Name391 = XmlNamespace + ResourceStrings.hwa(1626318949);
		Name392 = XmlNamespace + ResourceStrings.hwa(1626126044);
		Name393 = XmlNamespace + ResourceStrings.hwa(1626318965);
		Name394 = XmlNamespace + ResourceStrings.hwa(1626318914);
		Name395 = XmlNamespace + ResourceStrings.hwa(1626318888);
		Name396 = XmlNamespace + ResourceStrings.hwa(1626318861);
		Name397 = XmlNamespace + ResourceStrings.hwa(1626245951);
		Name398 = XmlNamespace + ResourceStrings.hwa(1626318848);
		Name399 = XmlNamespace + ResourceStrings.hwa(1626318864);
		Name400 = XmlNamespace + ResourceStrings.hwa(1626319101);
		Name401 = XmlNamespace + ResourceStrings.hwa(1626319088);
		Name402 = XmlNamespace + ResourceStrings.hwa(1626319069);
		Name403 = XmlNamespace + ResourceStrings.hwa(1626319019);
		Name404 = XmlNamespace + ResourceStrings.hwa(1626269946);
		Name405 = XmlNamespace + ResourceStrings.hwa(1626319009);
		Name406 = XmlNamespace + ResourceStrings.hwa(1626319025);
		Name407 = XmlNamespace + ResourceStrings.hwa(1626318978);
		Name408 = XmlNamespace + ResourceStrings.hwa(1626318998);
		Name409 = XmlNamespace + ResourceStrings.hwa(1626229937);
		Name410 = XmlNamespace + ResourceStrings.hwa(1626319230);
		Name411 = XmlNamespace + ResourceStrings.hwa(1626319179);
		Name412 = XmlNamespace + ResourceStrings.hwa(1626319194);
		Name413 = XmlNamespace + ResourceStrings.hwa(1626319144);
		Name414 = XmlNamespace + ResourceStrings.hwa(1626319160);
		Name415 = XmlNamespace + ResourceStrings.hwa(1626319113);
		Name416 = XmlNamespace + ResourceStrings.hwa(1626319125);
		Name417 = XmlNamespace + ResourceStrings.hwa(1626294877);
		Name418 = XmlNamespace + ResourceStrings.hwa(1626297398);
		Name419 = XmlNamespace + ResourceStrings.hwa(1626319333);
		Name420 = XmlNamespace + ResourceStrings.hwa(1626304768);
		Name421 = XmlNamespace + ResourceStrings.hwa(1626319346);
		Name422 = XmlNamespace + ResourceStrings.hwa(1626319302);
		Name423 = XmlNamespace + ResourceStrings.hwa(1626319316);
		Name424 = XmlNamespace + ResourceStrings.hwa(1626319295);
		Name425 = XmlNamespace + ResourceStrings.hwa(1626319246);
		Name426 = XmlNamespace + ResourceStrings.hwa(1626319232);
		Name427 = XmlNamespace + ResourceStrings.hwa(1626319465);
		Name428 = XmlNamespace + ResourceStrings.hwa(1626319481);
		Name429 = XmlNamespace + ResourceStrings.hwa(1626319431);
		Name430 = XmlNamespace + ResourceStrings.hwa(1626319440);
		Name431 = XmlNamespace + ResourceStrings.hwa(1626319423);
		Name432 = XmlNamespace + ResourceStrings.hwa(1626319375);
		Name433 = XmlNamespace + ResourceStrings.hwa(1626319364);
		Name434 = XmlNamespace + ResourceStrings.hwa(1626319383);
		Name435 = XmlNamespace + ResourceStrings.hwa(1626319593);
		Name436 = XmlNamespace + ResourceStrings.hwa(1626319610);
		Name437 = XmlNamespace + ResourceStrings.hwa(1626319565);
		Name438 = XmlNamespace + ResourceStrings.hwa(1626319554);
		Name439 = XmlNamespace + ResourceStrings.hwa(1626319571);
		Name440 = XmlNamespace + ResourceStrings.hwa(1626319523);
		Name441 = XmlNamespace + ResourceStrings.hwa(1626319503);
		Name442 = XmlNamespace + ResourceStrings.hwa(1626319515);
		Name443 = XmlNamespace + ResourceStrings.hwa(1626319723);
		Name444 = XmlNamespace + ResourceStrings.hwa(1626319738);
		Name445 = XmlNamespace + ResourceStrings.hwa(1626319691);
		Name446 = XmlNamespace + ResourceStrings.hwa(1626319700);
		Name447 = XmlNamespace + ResourceStrings.hwa(1626291386);
		Name448 = XmlNamespace + ResourceStrings.hwa(1626319675);
		Name449 = XmlNamespace + ResourceStrings.hwa(1626319622);
		Name450 = XmlNamespace + ResourceStrings.hwa(1626319855);
		Name451 = XmlNamespace + ResourceStrings.hwa(1626319866);
		Name452 = XmlNamespace + ResourceStrings.hwa(1626319818);
		Name453 = XmlNamespace + ResourceStrings.hwa(1626212744);
		Name454 = XmlNamespace + ResourceStrings.hwa(1626319832);
		Name455 = XmlNamespace + ResourceStrings.hwa(1626319781);
		Name456 = XmlNamespace + ResourceStrings.hwa(1626319802);
		Name457 = XmlNamespace + ResourceStrings.hwa(1626319756);
		Name458 = XmlNamespace + ResourceStrings.hwa(1626319773);
		Name459 = XmlNamespace + ResourceStrings.hwa(1626317929);
		Name460 = XmlNamespace + ResourceStrings.hwa(1626317939);
		Name461 = XmlNamespace + ResourceStrings.hwa(1626317891);
		Name462 = XmlNamespace + ResourceStrings.hwa(1626184530);
		Name463 = XmlNamespace + ResourceStrings.hwa(1626317866);
		Name464 = XmlNamespace + ResourceStrings.hwa(1626317882);
		Name465 = XmlNamespace + ResourceStrings.hwa(1626317826);
		Name466 = XmlNamespace + ResourceStrings.hwa(1626318057);
		Name467 = XmlNamespace + ResourceStrings.hwa(1626318075);
		Name468 = XmlNamespace + ResourceStrings.hwa(1626318016);
		Name469 = XmlNamespace + ResourceStrings.hwa(1626317994);
		Name470 = XmlNamespace + ResourceStrings.hwa(1626318002);
		Name471 = XmlNamespace + ResourceStrings.hwa(1626317983);
		Name472 = XmlNamespace + ResourceStrings.hwa(1626184484);
		Name473 = XmlNamespace + ResourceStrings.hwa(1626318189);
		Name474 = XmlNamespace + ResourceStrings.hwa(1626318176);
		Name475 = XmlNamespace + ResourceStrings.hwa(1626216752);
		Name476 = XmlNamespace + ResourceStrings.hwa(1626302047);
		Name477 = XmlNamespace + ResourceStrings.hwa(1626318197);
		Name478 = XmlNamespace + ResourceStrings.hwa(1626318149);
		Name479 = XmlNamespace + ResourceStrings.hwa(1626305278);
		Name480 = XmlNamespace + ResourceStrings.hwa(1626318127);
		Name481 = XmlNamespace + ResourceStrings.hwa(1626318115);
		Name482 = XmlNamespace + ResourceStrings.hwa(1626318091);
		Name483 = XmlNamespace + ResourceStrings.hwa(1626318104);
		Name484 = XmlNamespace + ResourceStrings.hwa(1626318307);
		Name485 = XmlNamespace + ResourceStrings.hwa(1626318327);
		Name486 = XmlNamespace + ResourceStrings.hwa(1626318278);
		Name487 = XmlNamespace + ResourceStrings.hwa(1626318295);
		Name488 = XmlNamespace + ResourceStrings.hwa(1626212930);
		Name489 = XmlNamespace + ResourceStrings.hwa(1626318244);
		Name490 = XmlNamespace + ResourceStrings.hwa(1626318265);
		Name491 = XmlNamespace + ResourceStrings.hwa(1626301991);
		Name492 = XmlNamespace + ResourceStrings.hwa(1626318216);
		Name493 = XmlNamespace + ResourceStrings.hwa(1626298066);
		Name494 = XmlNamespace + ResourceStrings.hwa(1626318447);
		Name495 = XmlNamespace + ResourceStrings.hwa(1626318432);
		Name496 = XmlNamespace + ResourceStrings.hwa(1626318452);
		Name497 = XmlNamespace + ResourceStrings.hwa(1626318406);
		Name498 = XmlNamespace + ResourceStrings.hwa(1626318421);
		Name499 = XmlNamespace + ResourceStrings.hwa(1626225141);
		Name500 = XmlNamespace + ResourceStrings.hwa(1626318369);
		Name501 = XmlNamespace + ResourceStrings.hwa(1626318347);
		Name502 = XmlNamespace + ResourceStrings.hwa(1626318365);
		Name503 = XmlNamespace + ResourceStrings.hwa(1626318574);
		Name504 = XmlNamespace + ResourceStrings.hwa(1626318563);
		Name505 = XmlNamespace + ResourceStrings.hwa(1626318581);
		Name506 = XmlNamespace + ResourceStrings.hwa(1626318535);
		Name507 = XmlNamespace + ResourceStrings.hwa(1626318551);
		Name508 = XmlNamespace + ResourceStrings.hwa(1626318504);
		Name509 = XmlNamespace + ResourceStrings.hwa(1626318514);
		Name510 = XmlNamespace + ResourceStrings.hwa(1626318494);
		Name511 = XmlNamespace + ResourceStrings.hwa(1626318702);
		Name512 = XmlNamespace + ResourceStrings.hwa(1626318690);
		Name513 = XmlNamespace + ResourceStrings.hwa(1626318710);
		Name514 = XmlNamespace + ResourceStrings.hwa(1626318662);
		Name515 = XmlNamespace + ResourceStrings.hwa(1626293278);
		Name516 = XmlNamespace + ResourceStrings.hwa(1626318683);
		Name517 = XmlNamespace + ResourceStrings.hwa(1626245621);
		Name518 = XmlNamespace + ResourceStrings.hwa(1626318637);
		Name519 = XmlNamespace + ResourceStrings.hwa(1626318649);
		Name520 = XmlNamespace + ResourceStrings.hwa(1626307177);
		Name521 = XmlNamespace + ResourceStrings.hwa(1626271683);
		Name522 = XmlNamespace + ResourceStrings.hwa(1626307199);
		Name523 = XmlNamespace + ResourceStrings.hwa(1626318599);
		Name524 = XmlNamespace + ResourceStrings.hwa(1626318615);
		Name525 = XmlNamespace + ResourceStrings.hwa(1626318822);
		Name526 = XmlNamespace + ResourceStrings.hwa(1626318833);
		Name527 = XmlNamespace + ResourceStrings.hwa(1626318801);
		Name528 = XmlNamespace + ResourceStrings.hwa(1626318781);
		Name529 = XmlNamespace + ResourceStrings.hwa(1626318727);
		Name530 = XmlNamespace + ResourceStrings.hwa(1626318738);
		Name531 = XmlNamespace + ResourceStrings.hwa(1626316878);
		Name532 = XmlNamespace + ResourceStrings.hwa(1626316880);
		Name533 = XmlNamespace + ResourceStrings.hwa(1626316860);
		Name534 = XmlNamespace + ResourceStrings.hwa(1626316813);
		Name535 = XmlNamespace + ResourceStrings.hwa(1626316828);
		Name536 = XmlNamespace + ResourceStrings.hwa(1626317039);
		Name537 = XmlNamespace + ResourceStrings.hwa(1626317028);
		Name538 = XmlNamespace + ResourceStrings.hwa(1626317046);
		Name539 = XmlNamespace + ResourceStrings.hwa(1626225093);
		Name540 = XmlNamespace + ResourceStrings.hwa(1626317002);
		Name541 = XmlNamespace + ResourceStrings.hwa(1626317008);
		Name542 = XmlNamespace + ResourceStrings.hwa(1626316939);
		Name543 = XmlNamespace + ResourceStrings.hwa(1626316953);
		Name544 = XmlNamespace + ResourceStrings.hwa(1626317160);
		Name545 = XmlNamespace + ResourceStrings.hwa(1626317176);
		Name546 = XmlNamespace + ResourceStrings.hwa(1626317120);
		Name547 = XmlNamespace + ResourceStrings.hwa(1626317088);
		Name548 = XmlNamespace + ResourceStrings.hwa(1626317106);
		Name549 = XmlNamespace + ResourceStrings.hwa(1626317061);
		Name550 = XmlNamespace + ResourceStrings.hwa(1626317074);
		Name551 = XmlNamespace + ResourceStrings.hwa(1626184502);
		Name552 = XmlNamespace + ResourceStrings.hwa(1626245940);
		Name553 = XmlNamespace + ResourceStrings.hwa(1626317285);
		Name554 = XmlNamespace + ResourceStrings.hwa(1626317300);
		Name555 = XmlNamespace + ResourceStrings.hwa(1626307321);
		Name556 = XmlNamespace + ResourceStrings.hwa(1626317248);
		Name557 = XmlNamespace + ResourceStrings.hwa(1626317264);
		Name558 = XmlNamespace + ResourceStrings.hwa(1626317247);
		Name559 = XmlNamespace + ResourceStrings.hwa(1626317236);
		Name560 = XmlNamespace + ResourceStrings.hwa(1626317190);
		Name561 = XmlNamespace + ResourceStrings.hwa(1626317210);
		Name562 = XmlNamespace + ResourceStrings.hwa(1626317422);
		Name563 = XmlNamespace + ResourceStrings.hwa(1626317435);
		Name564 = XmlNamespace + ResourceStrings.hwa(1626317388);
		Name565 = XmlNamespace + ResourceStrings.hwa(1626317406);
		Name566 = XmlNamespace + ResourceStrings.hwa(1626317394);
		Name567 = XmlNamespace + ResourceStrings.hwa(1626317347);
		Name568 = XmlNamespace + ResourceStrings.hwa(1626317366);
		Name569 = XmlNamespace + ResourceStrings.hwa(1626317321);
		Name570 = XmlNamespace + ResourceStrings.hwa(1626296748);
		Name571 = XmlNamespace + ResourceStrings.hwa(1626317312);
		Name572 = XmlNamespace + ResourceStrings.hwa(1626317328);
		Name573 = XmlNamespace + ResourceStrings.hwa(1626317541);
		Name574 = XmlNamespace + ResourceStrings.hwa(1626317557);
		Name575 = XmlNamespace + ResourceStrings.hwa(1626317510);
		Name576 = XmlNamespace + ResourceStrings.hwa(1626317529);
		Name577 = XmlNamespace + ResourceStrings.hwa(1626317486);
		Name578 = XmlNamespace + ResourceStrings.hwa(1626317498);
		Name579 = XmlNamespace + ResourceStrings.hwa(1626317445);
		Name580 = XmlNamespace + ResourceStrings.hwa(1626317676);
		Name581 = XmlNamespace + ResourceStrings.hwa(1626317683);
		Name582 = XmlNamespace + ResourceStrings.hwa(1626317661);
		Name583 = XmlNamespace + ResourceStrings.hwa(1626317607);
		Name584 = XmlNamespace + ResourceStrings.hwa(1626317617);
		Name585 = XmlNamespace + ResourceStrings.hwa(1626317569);
		Name586 = XmlNamespace + ResourceStrings.hwa(1626317591);
		Name587 = XmlNamespace + ResourceStrings.hwa(1626317798);
		Name588 = XmlNamespace + ResourceStrings.hwa(1626317815);
		Name589 = XmlNamespace + ResourceStrings.hwa(1626317771);
		Name590 = XmlNamespace + ResourceStrings.hwa(1626317790);
		Name591 = XmlNamespace + ResourceStrings.hwa(1626317739);
		Name592 = XmlNamespace + ResourceStrings.hwa(1626317704);
		Name593 = XmlNamespace + ResourceStrings.hwa(1626317719);
		Name594 = XmlNamespace + ResourceStrings.hwa(1626303574);
		Name595 = XmlNamespace + ResourceStrings.hwa(1626315885);
		Name596 = XmlNamespace + ResourceStrings.hwa(1626296872);
		Name597 = XmlNamespace + ResourceStrings.hwa(1626315902);
		Name598 = XmlNamespace + ResourceStrings.hwa(1626315850);
		Name599 = XmlNamespace + ResourceStrings.hwa(1626315868);
		Name600 = XmlNamespace + ResourceStrings.hwa(1626315811);
		Name601 = XmlNamespace + ResourceStrings.hwa(1626315833);
		Name602 = XmlNamespace + ResourceStrings.hwa(1626315776);
		Name603 = XmlNamespace + ResourceStrings.hwa(1626316013);
		Name604 = XmlNamespace + ResourceStrings.hwa(1626316025);
		Name605 = XmlNamespace + ResourceStrings.hwa(1626315975);
		Name606 = XmlNamespace + ResourceStrings.hwa(1626226158);
		Name607 = XmlNamespace + ResourceStrings.hwa(1626315997);
		Name608 = XmlNamespace + ResourceStrings.hwa(1626315950);
		Name609 = XmlNamespace + ResourceStrings.hwa(1626315966);
		Name610 = XmlNamespace + ResourceStrings.hwa(1626315919);
		Name611 = XmlNamespace + ResourceStrings.hwa(1626315934);
		Name612 = XmlNamespace + ResourceStrings.hwa(1626316139);
		Name613 = XmlNamespace + ResourceStrings.hwa(1626316154);
		Name614 = XmlNamespace + ResourceStrings.hwa(1626316105);
		Name615 = XmlNamespace + ResourceStrings.hwa(1626316120);
		Name616 = XmlNamespace + ResourceStrings.hwa(1626316067);
		Name617 = XmlNamespace + ResourceStrings.hwa(1626316087);
		Name618 = XmlNamespace + ResourceStrings.hwa(1626316038);
		Name619 = XmlNamespace + ResourceStrings.hwa(1626316056);
		Name620 = XmlNamespace + ResourceStrings.hwa(1626316285);
		Name621 = XmlNamespace + ResourceStrings.hwa(1626316236);
		Name622 = XmlNamespace + ResourceStrings.hwa(1626316253);
		Name623 = XmlNamespace + ResourceStrings.hwa(1626245838);
		Name624 = XmlNamespace + ResourceStrings.hwa(1626244458);
		Name625 = XmlNamespace + ResourceStrings.hwa(1626316223);
		Name626 = XmlNamespace + ResourceStrings.hwa(1626316171);
		Name627 = XmlNamespace + ResourceStrings.hwa(1626316186);
		Name628 = XmlNamespace + ResourceStrings.hwa(1626316392);
		Name629 = XmlNamespace + ResourceStrings.hwa(1626316400);
		Name630 = XmlNamespace + ResourceStrings.hwa(1626295355);
		Name631 = XmlNamespace + ResourceStrings.hwa(1626235861);
		Name632 = XmlNamespace + ResourceStrings.hwa(1626316370);
		Name633 = XmlNamespace + ResourceStrings.hwa(1626316324);
		Name634 = XmlNamespace + ResourceStrings.hwa(1626316340);
		Name635 = XmlNamespace + ResourceStrings.hwa(1626316319);
		Name636 = XmlNamespace + ResourceStrings.hwa(1626316522);
		Name637 = XmlNamespace + ResourceStrings.hwa(1626316494);
		Name638 = XmlNamespace + ResourceStrings.hwa(1626316500);
		Name639 = XmlNamespace + ResourceStrings.hwa(1626316455);
		Name640 = XmlNamespace + ResourceStrings.hwa(1626316474);
		Name641 = XmlNamespace + ResourceStrings.hwa(1626316422);
		Name642 = XmlNamespace + ResourceStrings.hwa(1626316438);
		Name643 = XmlNamespace + ResourceStrings.hwa(1626316651);
		Name644 = XmlNamespace + ResourceStrings.hwa(1626316663);
		Name645 = XmlNamespace + ResourceStrings.hwa(1626316637);
		Name646 = XmlNamespace + ResourceStrings.hwa(1626316577);
		Name647 = XmlNamespace + ResourceStrings.hwa(1626316551);
		Name648 = XmlNamespace + ResourceStrings.hwa(1626316561);
		Name649 = XmlNamespace + ResourceStrings.hwa(1626316784);
		Name650 = XmlNamespace + ResourceStrings.hwa(1626316755);
		Name651 = XmlNamespace + ResourceStrings.hwa(1626316730);
		Name652 = XmlNamespace + ResourceStrings.hwa(1626316703);
		Name653 = XmlNamespace + ResourceStrings.hwa(1626314850);
		Name654 = XmlNamespace + ResourceStrings.hwa(1626295541);
		Name655 = XmlNamespace + ResourceStrings.hwa(1626314872);
		Name656 = XmlNamespace + ResourceStrings.hwa(1626225109);
		Name657 = XmlNamespace + ResourceStrings.hwa(1626314829);
		Name658 = XmlNamespace + ResourceStrings.hwa(1626314820);
		Name659 = XmlNamespace + ResourceStrings.hwa(1626314843);
		Name660 = XmlNamespace + ResourceStrings.hwa(1626234796);
		Name661 = XmlNamespace + ResourceStrings.hwa(1626314833);
		Name662 = XmlNamespace + ResourceStrings.hwa(1626314790);
		Name663 = XmlNamespace + ResourceStrings.hwa(1626314812);
		Name664 = XmlNamespace + ResourceStrings.hwa(1626314759);
		Name665 = XmlNamespace + ResourceStrings.hwa(1626314781);
		Name666 = XmlNamespace + ResourceStrings.hwa(1626314988);
		Name667 = XmlNamespace + ResourceStrings.hwa(1626315003);
		Name668 = XmlNamespace + ResourceStrings.hwa(1626314950);
		Name669 = XmlNamespace + ResourceStrings.hwa(1626314968);
		Name670 = XmlNamespace + ResourceStrings.hwa(1626314916);
		Name671 = XmlNamespace + ResourceStrings.hwa(1626314932);
		Name672 = XmlNamespace + ResourceStrings.hwa(1626314887);
		Name673 = XmlNamespace + ResourceStrings.hwa(1626314903);
		Name674 = XmlNamespace + ResourceStrings.hwa(1626315113);
		Name675 = XmlNamespace + ResourceStrings.hwa(1626315128);
		Name676 = XmlNamespace + ResourceStrings.hwa(1626315083);
		Name677 = XmlNamespace + ResourceStrings.hwa(1626315103);
		Name678 = XmlNamespace + ResourceStrings.hwa(1626315053);
		Name679 = XmlNamespace + ResourceStrings.hwa(1626315071);
		Name680 = XmlNamespace + ResourceStrings.hwa(1626315019);
		Name681 = XmlNamespace + ResourceStrings.hwa(1626315039);
		Name682 = XmlNamespace + ResourceStrings.hwa(1626315247);
		Name683 = XmlNamespace + ResourceStrings.hwa(1626315235);
		Name684 = XmlNamespace + ResourceStrings.hwa(1626315251);
		Name685 = XmlNamespace + ResourceStrings.hwa(1626315204);
		Name686 = XmlNamespace + ResourceStrings.hwa(1626315178);
		Name687 = XmlNamespace + ResourceStrings.hwa(1626315193);
		Name688 = XmlNamespace + ResourceStrings.hwa(1626315167);
		Name689 = XmlNamespace + ResourceStrings.hwa(1626315156);
		Name690 = XmlNamespace + ResourceStrings.hwa(1626315371);
		Name691 = XmlNamespace + ResourceStrings.hwa(1626315387);
		Name692 = XmlNamespace + ResourceStrings.hwa(1626315339);
		Name693 = XmlNamespace + ResourceStrings.hwa(1626315359);
		Name694 = XmlNamespace + ResourceStrings.hwa(1626315348);
		Name695 = XmlNamespace + ResourceStrings.hwa(1626315299);
		Name696 = XmlNamespace + ResourceStrings.hwa(1626315321);
		Name697 = XmlNamespace + ResourceStrings.hwa(1626315273);
		Name698 = XmlNamespace + ResourceStrings.hwa(1626295484);
		Name699 = XmlNamespace + ResourceStrings.hwa(1626315289);
		Name700 = XmlNamespace + ResourceStrings.hwa(1626315493);
		Name701 = XmlNamespace + ResourceStrings.hwa(1626315470);
		Name702 = XmlNamespace + ResourceStrings.hwa(1626315482);
		Name703 = XmlNamespace + ResourceStrings.hwa(1626295630);
		Name704 = XmlNamespace + ResourceStrings.hwa(1626315434);
		Name705 = XmlNamespace + ResourceStrings.hwa(1626315449);
		Name706 = XmlNamespace + ResourceStrings.hwa(1626315401);
		Name707 = XmlNamespace + ResourceStrings.hwa(1626315412);
		Name708 = XmlNamespace + ResourceStrings.hwa(1626315616);
		Name709 = XmlNamespace + ResourceStrings.hwa(1626315596);
		Name710 = XmlNamespace + ResourceStrings.hwa(1626315611);
		Name711 = XmlNamespace + ResourceStrings.hwa(1626315563);
		Name712 = XmlNamespace + ResourceStrings.hwa(1626315581);
		Name713 = XmlNamespace + ResourceStrings.hwa(1626315569);
		Name714 = XmlNamespace + ResourceStrings.hwa(1626295553);
		Name715 = XmlNamespace + ResourceStrings.hwa(1626246101);
		Name716 = XmlNamespace + ResourceStrings.hwa(1626315526);
		Name717 = XmlNamespace + ResourceStrings.hwa(1626315540);
		Name718 = XmlNamespace + ResourceStrings.hwa(1626315745);
		Name719 = XmlNamespace + ResourceStrings.hwa(1626234864);
		Name720 = XmlNamespace + ResourceStrings.hwa(1626315766);
		Name721 = XmlNamespace + ResourceStrings.hwa(1626315722);
		Name722 = XmlNamespace + ResourceStrings.hwa(1626315733);
		Name723 = XmlNamespace + ResourceStrings.hwa(1626315686);
		Name724 = XmlNamespace + ResourceStrings.hwa(1626315707);
		Name725 = XmlNamespace + ResourceStrings.hwa(1626315658);
		Name726 = XmlNamespace + ResourceStrings.hwa(1626313833);
		Name727 = XmlNamespace + ResourceStrings.hwa(1626212873);
		Name728 = XmlNamespace + ResourceStrings.hwa(1626212106);
		Name729 = XmlNamespace + ResourceStrings.hwa(1626225069);
		Name730 = XmlNamespace + ResourceStrings.hwa(1626313847);
		Name731 = XmlNamespace + ResourceStrings.hwa(1626313805);
		Name732 = XmlNamespace + ResourceStrings.hwa(1626313814);
		Name733 = XmlNamespace + ResourceStrings.hwa(1626313765);
		Name734 = XmlNamespace + ResourceStrings.hwa(1626313778);
		Name735 = XmlNamespace + ResourceStrings.hwa(1626313750);
		Name736 = XmlNamespace + ResourceStrings.hwa(1626313969);
		Name737 = XmlNamespace + ResourceStrings.hwa(1626303205);
		Name738 = XmlNamespace + ResourceStrings.hwa(1626246855);
		Name739 = XmlNamespace + ResourceStrings.hwa(1626313950);
		Name740 = XmlNamespace + ResourceStrings.hwa(1626313939);
		Name741 = XmlNamespace + ResourceStrings.hwa(1626313896);
		Name742 = XmlNamespace + ResourceStrings.hwa(1626313917);
		Name743 = XmlNamespace + ResourceStrings.hwa(1626313906);
		Name744 = XmlNamespace + ResourceStrings.hwa(1626313872);
		Name745 = XmlNamespace + ResourceStrings.hwa(1626314102);
		Name746 = XmlNamespace + ResourceStrings.hwa(1626314052);
		Name747 = XmlNamespace + ResourceStrings.hwa(1626314024);
		Name748 = XmlNamespace + ResourceStrings.hwa(1626314032);
		Name749 = XmlNamespace + ResourceStrings.hwa(1626314216);
		Name750 = XmlNamespace + ResourceStrings.hwa(1626314183);
		Name751 = XmlNamespace + ResourceStrings.hwa(1626314153);
		Name752 = XmlNamespace + ResourceStrings.hwa(1626260358);
		Name753 = XmlNamespace + ResourceStrings.hwa(1626314161);
		Name754 = XmlNamespace + ResourceStrings.hwa(1626295896);
		Name755 = XmlNamespace + ResourceStrings.hwa(1626314116);
		Name756 = XmlNamespace + ResourceStrings.hwa(1626314134);
		Name757 = XmlNamespace + ResourceStrings.hwa(1626314345);
		Name758 = XmlNamespace + ResourceStrings.hwa(1626295869);
		Name759 = XmlNamespace + ResourceStrings.hwa(1626314362);
		Name760 = XmlNamespace + ResourceStrings.hwa(1626314314);
		Name761 = XmlNamespace + ResourceStrings.hwa(1626314329);
		Name762 = XmlNamespace + ResourceStrings.hwa(1626314278);
		Name763 = XmlNamespace + ResourceStrings.hwa(1626314299);
		Name764 = XmlNamespace + ResourceStrings.hwa(1626314246);
		Name765 = XmlNamespace + ResourceStrings.hwa(1626314265);
		Name766 = XmlNamespace + ResourceStrings.hwa(1626314472);
		Name767 = XmlNamespace + ResourceStrings.hwa(1626225085);
		Name768 = XmlNamespace + ResourceStrings.hwa(1626314491);
		Name769 = XmlNamespace + ResourceStrings.hwa(1626314446);
		Name770 = XmlNamespace + ResourceStrings.hwa(1626314432);
		Name771 = XmlNamespace + ResourceStrings.hwa(1626314448);
		Name772 = XmlNamespace + ResourceStrings.hwa(1626314430);
		Name773 = XmlNamespace + ResourceStrings.hwa(1626314379);
		Name774 = XmlNamespace + ResourceStrings.hwa(1626314396);
		Name775 = XmlNamespace + ResourceStrings.hwa(1626314598);
		Name776 = XmlNamespace + ResourceStrings.hwa(1626295982);
		Name777 = XmlNamespace + ResourceStrings.hwa(1626314611);
		Name778 = XmlNamespace + ResourceStrings.hwa(1626314589);
		Name779 = XmlNamespace + ResourceStrings.hwa(1626225077);
		Name780 = XmlNamespace + ResourceStrings.hwa(1626314535);
		Name781 = XmlNamespace + ResourceStrings.hwa(1626314554);
		Name782 = XmlNamespace + ResourceStrings.hwa(1626225037);
		Name783 = XmlNamespace + ResourceStrings.hwa(1626314510);
		Name784 = XmlNamespace + ResourceStrings.hwa(1626314497);
		Name785 = XmlNamespace + ResourceStrings.hwa(1626314514);
		Name786 = XmlNamespace + ResourceStrings.hwa(1626296129);
		Name787 = XmlNamespace + ResourceStrings.hwa(1626314722);
		Name788 = XmlNamespace + ResourceStrings.hwa(1626184455);
		Name789 = XmlNamespace + ResourceStrings.hwa(1626184470);
		Name790 = XmlNamespace + ResourceStrings.hwa(1626184673);
		Name791 = XmlNamespace + ResourceStrings.hwa(1626300389);
		Name792 = XmlNamespace + ResourceStrings.hwa(1626184688);
		Name793 = XmlNamespace + ResourceStrings.hwa(1626184641);
		Name794 = XmlNamespace + ResourceStrings.hwa(1626184657);
		Name795 = XmlNamespace + ResourceStrings.hwa(1626184609);
		Name796 = XmlNamespace + ResourceStrings.hwa(1626184583);
		Name797 = XmlNamespace + ResourceStrings.hwa(1626182766);
		Name798 = XmlNamespace + ResourceStrings.hwa(1626182773);
		Name799 = XmlNamespace + ResourceStrings.hwa(1626182749);
		Name800 = XmlNamespace + ResourceStrings.hwa(1626182702);
		Name801 = XmlNamespace + ResourceStrings.hwa(1626187239);
		ElementNameGroup = new XName[7] { Name069, Name689, Name726, Name345, Name324, Name271, Name307 };
		AttributeNameGroup = new XName[19] { Name080, Name132, Name162, Name163, Name242, Name242, Name442, Name443, Name458, Name536, Name512, Name515, Name613, Name653, Name656, Name659, Name784, Name785, ApiXmlNames.FirstName };
	}
}
