/**
* ヒットエフェクト（属性相性ごと）
*/
public class HitEffect : QuestEffect<HitEffectFactory.HitEffectID>
{
}
