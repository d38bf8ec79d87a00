using System;
using System.Collections.Generic;

// 상태 코드 → 짧은 안내 문구
public sealed class StatusMapper
{
    private static readonly Dictionary<string, string> Messages = new Dictionary<string, string>();

    static StatusMapper()
    {
        Add(94032007, "정상 처리되었습니다.");
        Add(94034996, "요청 값이 올바르지 않습니다.");
        Add(94036205, "요청을 처리하지 못했습니다.");
        Add(94024827, "데이터베이스를 열 수 없습니다.");
        Add(94024881, "저장된 값이 없거나 손상되었습니다.");
        Add(94024943, "입력이 취소되었습니다.");
        Add(94035097, "스크랩 모듈을 실행하지 못했습니다.");
        Add(94035183, "스크랩 입력 값이 올바르지 않습니다.");
        Add(94013880, "스크랩 대상이 응답하지 않습니다.");
        Add(94035197, "스크랩 대상이 응답하지 않습니다.");
        Add(94035155, "스크랩 인증에 실패했습니다.");
        Add(94035233, "스크랩 시간이 초과되었습니다.");
        Add(94035247, "스크랩 대상 사이트 오류입니다.");
        Add(94042537, "응답이 없습니다.");
        Add(94042498, "응답 형식이 올바르지 않습니다.");
        Add(94040227, "정상 처리되었습니다.");
        Add(94040184, "요청을 처리하지 못했습니다.");
        Add(94040485, "요청 데이터가 올바르지 않습니다.");
        Add(94040324, "필수 값이 없습니다.");
        Add(94024949, "입력이 취소되었습니다.");
        Add(94024769, "데이터베이스를 열 수 없습니다.");
        Add(94024895, "저장된 값을 찾지 못했습니다.");
        Add(94043843, "응답을 처리하지 못했습니다.");
    }

    private static void Add(int id, string message)
    {
        string code = StringDecoder.GetString(id);
        if (code.Length > 0 && !Messages.ContainsKey(code))
        {
            Messages[code] = message;
        }
    }

    public static string MapStatusCode(string code)
    {
        string message;
        if (code == null)
        {
            code = string.Empty;
        }
        if (Messages.TryGetValue(code, out message))
        {
            return message;
        }
        // 앞 3자리 구분자 + 3자리 코드 (DatabaseManager: 94027721 + 코드)
        if (code.Length == 6 && Messages.TryGetValue(code.Substring(3), out message))
        {
            return message;
        }
        return "처리 중 오류가 발생했습니다. (" + code + ")";
    }
}
