/**
* 攻撃エフェクト（属性ごと）
*/
public class AttackEffect : QuestEffect<AttackEffectFactory.AttackEffectID>
{
}
