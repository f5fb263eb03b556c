namespace ThirdPersonCover
{
    /// <summary>
    /// What a shot or a blast carries to CharacterHealth.OnHit.
    /// </summary>
    public struct Hit
    {
        public float Damage;
    }
}
