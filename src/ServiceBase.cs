// 요청을 처리하는 서비스들의 공통 바탕.
public abstract class ServiceBase
{
}
