// GALMEREN_API_BASE_URL やポート 80 を使うテストがあるため、テストは順に実行する。
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
