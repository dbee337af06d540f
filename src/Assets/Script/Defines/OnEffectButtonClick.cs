/// <summary>
/// EffectButtonがクリックされた時に呼ばれるデリゲート
/// </summary>
public delegate void OnEffectButtonClick(EffectButton btn);
