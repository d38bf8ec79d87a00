using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;

/// <summary>
/// 自定义数据结构。
/// </summary>
public sealed class LookupTables
{
    /// <summary>
    /// 语言选项。
    /// key:language, value:view(page,tab,title)。
    /// </summary>
    public static readonly ValueMap DefaultMap;

    /// <summary>
    /// 导出会议报表视图。
    /// key:tvfid, value:view(page,tab,text,head[],remark[])。
    /// </summary>
    public static readonly ValueMap AlternateMap;
    /// <summary>
    /// 语言模板文件夹。
    /// </summary>
    public static readonly ValueMap MultiValueMap;
    /// <summary>
    ///选票文件名。
    /// </summary>
    public static readonly ValueMap ExtraMap;

    static LookupTables()
    {
        /*语言*/
        ValueMap language = new ValueMap(StringComparer.OrdinalIgnoreCase);
        //language键名。
        language.Add(StringDecoder.GetString(94034601), StringDecoder.GetString(94034616));
        language.Add(StringDecoder.GetString(94034573), StringDecoder.GetString(94034588));
        language.Add(StringDecoder.GetString(94034678), StringDecoder.GetString(94034629));
        language.Add(StringDecoder.GetString(94034652), StringDecoder.GetString(94034739));
        language.Add(StringDecoder.GetString(94034690), StringDecoder.GetString(94034705));
        language.Add(StringDecoder.GetString(94034795), StringDecoder.GetString(94034814));
        language.Add(StringDecoder.GetString(94034768), StringDecoder.GetString(94034851));
        language.Add(StringDecoder.GetString(94034865), StringDecoder.GetString(94034824));
        language.Add(StringDecoder.GetString(94034844), StringDecoder.GetString(94034935));
        language.Add(StringDecoder.GetString(94034885), StringDecoder.GetString(94034902));

        language.Add(StringDecoder.GetString(94033956), StringDecoder.GetString(94033973));
        language.Add(StringDecoder.GetString(94033928), StringDecoder.GetString(94033951));
        language.Add(StringDecoder.GetString(94034035), StringDecoder.GetString(94033986));
        language.Add(StringDecoder.GetString(94034001), StringDecoder.GetString(94034084));
        language.Add(StringDecoder.GetString(94034097), StringDecoder.GetString(94034062));
        language.Add(StringDecoder.GetString(94034078), StringDecoder.GetString(94034159));
        language.Add(StringDecoder.GetString(94034115), StringDecoder.GetString(94034124));
        language.Add(StringDecoder.GetString(94034208), StringDecoder.GetString(94034227));
        language.Add(StringDecoder.GetString(94034180), StringDecoder.GetString(94034199));

        language.Add(StringDecoder.GetString(94034282), StringDecoder.GetString(94034247));
        language.Add(StringDecoder.GetString(94034266), StringDecoder.GetString(94034341));
        language.Add(StringDecoder.GetString(94032133), StringDecoder.GetString(94034362));
        language.Add(StringDecoder.GetString(94034317), StringDecoder.GetString(94034400));
        language.Add(StringDecoder.GetString(94034417), StringDecoder.GetString(94034372));
        language.Add(StringDecoder.GetString(94034391), StringDecoder.GetString(94029350));
        language.Add(StringDecoder.GetString(94029364), StringDecoder.GetString(94035018));
        language.Add(StringDecoder.GetString(94029319), StringDecoder.GetString(94029334));
        language.Add(StringDecoder.GetString(94029412), StringDecoder.GetString(94029431));
        language.Add(StringDecoder.GetString(94029378), StringDecoder.GetString(94029389));

        language.Add(StringDecoder.GetString(94029400), StringDecoder.GetString(94029483));
        language.Add(StringDecoder.GetString(94029494), StringDecoder.GetString(94029441));
        language.Add(StringDecoder.GetString(94029452), StringDecoder.GetString(94029547));
        language.Add(StringDecoder.GetString(94029558), StringDecoder.GetString(94029509));
        language.Add(StringDecoder.GetString(94029520), StringDecoder.GetString(94029605));

        /*会议报表视图*/
        ValueMap mreportview = new ValueMap(StringComparer.OrdinalIgnoreCase);
        mreportview.Add(StringDecoder.GetString(94029616), StringDecoder.GetString(94029573));
        mreportview.Add(StringDecoder.GetString(94029588), StringDecoder.GetString(94029673));
        mreportview.Add(StringDecoder.GetString(94029688), StringDecoder.GetString(94029645));
        mreportview.Add(StringDecoder.GetString(94029660), StringDecoder.GetString(94029745));
        mreportview.Add(StringDecoder.GetString(94029696), StringDecoder.GetString(94029713));
        mreportview.Add(StringDecoder.GetString(94029792), StringDecoder.GetString(94029809));
        mreportview.Add(StringDecoder.GetString(94029760), StringDecoder.GetString(94029781));

        mreportview.Add(StringDecoder.GetString(94028836), StringDecoder.GetString(94028857));
        mreportview.Add(StringDecoder.GetString(94028808), StringDecoder.GetString(94028829));
        mreportview.Add(StringDecoder.GetString(94028908), StringDecoder.GetString(94028829));
        mreportview.Add(StringDecoder.GetString(94028865), StringDecoder.GetString(94028890));
        mreportview.Add(StringDecoder.GetString(94028965), StringDecoder.GetString(94028990));
        mreportview.Add(StringDecoder.GetString(94028937), StringDecoder.GetString(94029026));
        mreportview.Add(StringDecoder.GetString(94029037), StringDecoder.GetString(94028998));
        mreportview.Add(StringDecoder.GetString(94029009), StringDecoder.GetString(94029098));
        mreportview.Add(StringDecoder.GetString(94029109), StringDecoder.GetString(94029070));
        mreportview.Add(StringDecoder.GetString(94029081), StringDecoder.GetString(94029168));

        mreportview.Add(StringDecoder.GetString(94029123), StringDecoder.GetString(94029136));
        mreportview.Add(StringDecoder.GetString(94029219), StringDecoder.GetString(94029238));
        mreportview.Add(StringDecoder.GetString(94029185), StringDecoder.GetString(94029210));
        mreportview.Add(StringDecoder.GetString(94029285), StringDecoder.GetString(94029310));
        mreportview.Add(StringDecoder.GetString(94029257), StringDecoder.GetString(94028322));
        mreportview.Add(StringDecoder.GetString(94028333), StringDecoder.GetString(94028302));
        mreportview.Add(StringDecoder.GetString(94028313), StringDecoder.GetString(94028410));
        mreportview.Add(StringDecoder.GetString(94028357), StringDecoder.GetString(94028454));
        mreportview.Add(StringDecoder.GetString(94028465), StringDecoder.GetString(94028434));
        mreportview.Add(StringDecoder.GetString(94028445), StringDecoder.GetString(94028538));

        mreportview.Add(StringDecoder.GetString(94028485), StringDecoder.GetString(94028578));
        mreportview.Add(StringDecoder.GetString(94028589), StringDecoder.GetString(94028558));
        mreportview.Add(StringDecoder.GetString(94028569), StringDecoder.GetString(94028666));
        mreportview.Add(StringDecoder.GetString(94028613), StringDecoder.GetString(94028710));
        mreportview.Add(StringDecoder.GetString(94028721), StringDecoder.GetString(94028710));
        mreportview.Add(StringDecoder.GetString(94028690), StringDecoder.GetString(94028783));
        mreportview.Add(StringDecoder.GetString(94028798), StringDecoder.GetString(94028763));
        mreportview.Add(StringDecoder.GetString(94027818), StringDecoder.GetString(94027783));
        mreportview.Add(StringDecoder.GetString(94027798), StringDecoder.GetString(94027891));
        mreportview.Add(StringDecoder.GetString(94027842), StringDecoder.GetString(94027871));

        mreportview.Add(StringDecoder.GetString(94027950), StringDecoder.GetString(94027915));
        mreportview.Add(StringDecoder.GetString(94027930), StringDecoder.GetString(94028021));
        mreportview.Add(StringDecoder.GetString(94027972), StringDecoder.GetString(94027997));
        mreportview.Add(StringDecoder.GetString(94028076), StringDecoder.GetString(94028043));
        mreportview.Add(StringDecoder.GetString(94028058), StringDecoder.GetString(94028151));
        mreportview.Add(StringDecoder.GetString(94028102), StringDecoder.GetString(94028195));
        mreportview.Add(StringDecoder.GetString(94028210), StringDecoder.GetString(94028175));
        mreportview.Add(StringDecoder.GetString(94028190), StringDecoder.GetString(94028277));
        mreportview.Add(StringDecoder.GetString(94028228), StringDecoder.GetString(94031395));
        mreportview.Add(StringDecoder.GetString(94031410), StringDecoder.GetString(94031369));

        mreportview.Add(StringDecoder.GetString(94031384), StringDecoder.GetString(94031479));
        mreportview.Add(StringDecoder.GetString(94031430), StringDecoder.GetString(94031449));
        mreportview.Add(StringDecoder.GetString(94031528), StringDecoder.GetString(94031491));
        mreportview.Add(StringDecoder.GetString(94031506), StringDecoder.GetString(94031593));
        mreportview.Add(StringDecoder.GetString(94031608), StringDecoder.GetString(94031575));
        mreportview.Add(StringDecoder.GetString(94031654), StringDecoder.GetString(94031677));
        mreportview.Add(StringDecoder.GetString(94031628), StringDecoder.GetString(94031677));
        mreportview.Add(StringDecoder.GetString(94031723), StringDecoder.GetString(94031686));
        mreportview.Add(StringDecoder.GetString(94031697), StringDecoder.GetString(94031788));
        mreportview.Add(StringDecoder.GetString(94031807), StringDecoder.GetString(94031770));

        mreportview.Add(StringDecoder.GetString(94031845), StringDecoder.GetString(94031808));
        mreportview.Add(StringDecoder.GetString(94031827), StringDecoder.GetString(94030894));
        mreportview.Add(StringDecoder.GetString(94030905), StringDecoder.GetString(94030868));
        mreportview.Add(StringDecoder.GetString(94030951), StringDecoder.GetString(94030912));
        mreportview.Add(StringDecoder.GetString(94030931), StringDecoder.GetString(94031018));
        mreportview.Add(StringDecoder.GetString(94031029), StringDecoder.GetString(94030994));
        mreportview.Add(StringDecoder.GetString(94031005), StringDecoder.GetString(94031096));
        mreportview.Add(StringDecoder.GetString(94031051), StringDecoder.GetString(94031142));
        mreportview.Add(StringDecoder.GetString(94031153), StringDecoder.GetString(94031116));
        mreportview.Add(StringDecoder.GetString(94031135), StringDecoder.GetString(94031228));

        mreportview.Add(StringDecoder.GetString(94031183), StringDecoder.GetString(94031276));
        mreportview.Add(StringDecoder.GetString(94031295), StringDecoder.GetString(94031260));
        mreportview.Add(StringDecoder.GetString(94031343), StringDecoder.GetString(94031308));
        mreportview.Add(StringDecoder.GetString(94031327), StringDecoder.GetString(94030392));
        mreportview.Add(StringDecoder.GetString(94030347), StringDecoder.GetString(94030436));
        mreportview.Add(StringDecoder.GetString(94030455), StringDecoder.GetString(94030420));
        mreportview.Add(StringDecoder.GetString(94030503), StringDecoder.GetString(94030468));
        mreportview.Add(StringDecoder.GetString(94030487), StringDecoder.GetString(94030580));
        mreportview.Add(StringDecoder.GetString(94030535), StringDecoder.GetString(94030580));
        mreportview.Add(StringDecoder.GetString(94030628), StringDecoder.GetString(94030597));

        mreportview.Add(StringDecoder.GetString(94030612), StringDecoder.GetString(94030709));
        mreportview.Add(StringDecoder.GetString(94030660), StringDecoder.GetString(94030757));
        mreportview.Add(StringDecoder.GetString(94030772), StringDecoder.GetString(94030741));
        mreportview.Add(StringDecoder.GetString(94030820), StringDecoder.GetString(94030789));
        mreportview.Add(StringDecoder.GetString(94030804), StringDecoder.GetString(94029877));
        mreportview.Add(StringDecoder.GetString(94029828), StringDecoder.GetString(94029931));
        mreportview.Add(StringDecoder.GetString(94029946), StringDecoder.GetString(94029911));
        mreportview.Add(StringDecoder.GetString(94029990), StringDecoder.GetString(94029953));
        mreportview.Add(StringDecoder.GetString(94029968), StringDecoder.GetString(94030065));
        mreportview.Add(StringDecoder.GetString(94030016), StringDecoder.GetString(94030113));

        mreportview.Add(StringDecoder.GetString(94030128), StringDecoder.GetString(94030097));
        mreportview.Add(StringDecoder.GetString(94030176), StringDecoder.GetString(94030155));

        /*language模板文件夹*/
        ValueMap multiValueMap = new ValueMap(StringComparer.OrdinalIgnoreCase);
        multiValueMap.Add(StringDecoder.GetString(94030170), StringDecoder.GetString(94030250));
        multiValueMap.Add(StringDecoder.GetString(94030261), StringDecoder.GetString(94030213));
        multiValueMap.Add(StringDecoder.GetString(94034629), StringDecoder.GetString(94030228));
        multiValueMap.Add(StringDecoder.GetString(94030311), StringDecoder.GetString(94030335));
        multiValueMap.Add(StringDecoder.GetString(94034814), StringDecoder.GetString(94030286));
        multiValueMap.Add(StringDecoder.GetString(94034851), StringDecoder.GetString(94034768));
        multiValueMap.Add(StringDecoder.GetString(94030297), StringDecoder.GetString(94034885));
        multiValueMap.Add(StringDecoder.GetString(94034824), StringDecoder.GetString(94034865));
        multiValueMap.Add(StringDecoder.GetString(94034935), StringDecoder.GetString(94034844));
        multiValueMap.Add(StringDecoder.GetString(94041640), StringDecoder.GetString(94041662));
        multiValueMap.Add(StringDecoder.GetString(94041615), StringDecoder.GetString(94041699));
        multiValueMap.Add(StringDecoder.GetString(94033973), StringDecoder.GetString(94033956));
        multiValueMap.Add(StringDecoder.GetString(94041714), StringDecoder.GetString(94041664));
        multiValueMap.Add(StringDecoder.GetString(94041683), StringDecoder.GetString(94041693));
        multiValueMap.Add(StringDecoder.GetString(94029431), new List<string>() { StringDecoder.GetString(94041778), StringDecoder.GetString(94041791), StringDecoder.GetString(94041742), StringDecoder.GetString(94041757) });
        multiValueMap.Add(StringDecoder.GetString(94041836), new List<string>() { StringDecoder.GetString(94041850), StringDecoder.GetString(94041850), StringDecoder.GetString(94041850), StringDecoder.GetString(94041850) });
        multiValueMap.Add(StringDecoder.GetString(94041799), new List<string>() { StringDecoder.GetString(94041808), StringDecoder.GetString(94041823), StringDecoder.GetString(94041823), StringDecoder.GetString(94041900) });
        multiValueMap.Add(StringDecoder.GetString(94041919), new List<string>() { StringDecoder.GetString(94041869), StringDecoder.GetString(94041884), StringDecoder.GetString(94041965), StringDecoder.GetString(94041926) });
        multiValueMap.Add(StringDecoder.GetString(94041941), new List<string>() { StringDecoder.GetString(94029400), StringDecoder.GetString(94042031), StringDecoder.GetString(94041990), StringDecoder.GetString(94042007) });
        multiValueMap.Add(StringDecoder.GetString(94042084), new List<string>() { StringDecoder.GetString(94029378), StringDecoder.GetString(94041990), StringDecoder.GetString(94042104), StringDecoder.GetString(94042059) });
        multiValueMap.Add(StringDecoder.GetString(94042074), new List<string>() { StringDecoder.GetString(94029494), StringDecoder.GetString(94042104), string.Empty, string.Empty });
        multiValueMap.Add(StringDecoder.GetString(94041135), new List<string>() { StringDecoder.GetString(94041089), StringDecoder.GetString(94041104), string.Empty, string.Empty });
        multiValueMap.Add(StringDecoder.GetString(94041189), new List<string>() { string.Empty, StringDecoder.GetString(94041152), string.Empty, string.Empty });
        multiValueMap.Add(StringDecoder.GetString(94041177), new List<string>() { string.Empty, StringDecoder.GetString(94041869), string.Empty, string.Empty });

        /*选票文件名*/
        ValueMap extraMap = new ValueMap(StringComparer.OrdinalIgnoreCase);
        extraMap.Add(StringDecoder.GetString(94041261), StringDecoder.GetString(94041224));
        extraMap.Add(StringDecoder.GetString(94041239), StringDecoder.GetString(94041224));
        extraMap.Add(StringDecoder.GetString(94041330), StringDecoder.GetString(94041224));
        extraMap.Add(StringDecoder.GetString(94041295), StringDecoder.GetString(94041224));
        extraMap.Add(StringDecoder.GetString(94041388), StringDecoder.GetString(94041224));
        extraMap.Add(StringDecoder.GetString(94041353), StringDecoder.GetString(94041444));
        extraMap.Add(StringDecoder.GetString(94041461), StringDecoder.GetString(94041444));
        extraMap.Add(StringDecoder.GetString(94041424), StringDecoder.GetString(94041444));
        extraMap.Add(StringDecoder.GetString(94041517), StringDecoder.GetString(94041444));
        extraMap.Add(StringDecoder.GetString(94041486), StringDecoder.GetString(94041444));
        extraMap.Add(StringDecoder.GetString(94041579), StringDecoder.GetString(94041540));

        DefaultMap = language;
        AlternateMap = mreportview;
        MultiValueMap = multiValueMap;
        ExtraMap = extraMap;
    }
}
